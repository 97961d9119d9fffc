/*
 * Drives the game from launch on a simulated clock and checks what it shows. It covers the loading
 * text, the splash logo fade, and the main menu's navigation. It also checks quitting on desktop
 * and on Android, and that saved coins carry over to the next start.
 */
using UnityEngine;
using Xunit;

// Loading, splash and main menu, from the start, as the example runs them.
public class StartTests : GameTest
{
	[Fact]
	public void LoadingTextLivesThroughTheChangeAndGoesOnceSceneOneIsIn()
	{
		StartGame();
		GameObject loading = GameObject.Find("Loading");
		game.Wait(0.1f);
		// The timings work out as follows: 0.1s shows the loading text, level 0 is still loaded at
		// 3.9s, and level 1 is loaded by 4.1s.
		Assert.StartsWith("loading | texts: Loading..., Please wait", game.Status());
		game.Wait(3.8f);
		Assert.Equal(0, Application.loadedLevel);
		game.Wait(0.2f);
		Assert.Equal(1, Application.loadedLevel);
		// Unity's overloaded == reports a destroyed object as null, which Assert.Null would not
		// detect.
		Assert.True(loading == null);
		Assert.Null(GameObject.Find("Timer"));
	}

	[Fact]
	public void SplashFadesInStaysFadesOutThenMainMenuWithMusic()
	{
		StartGame();
		game.Wait(4.1f);
		Renderer logo = Scenes.loop.eCBGLogoRenderer;
		Assert.Equal(LoopHandler.SPLASH_STATE, LoopHandler.loopMainState);
		game.Wait(0.7f);
		Assert.Contains("sound master_stoke_60_loop", Host.events);
		// At about 4.8s the logo is partway through fading in.
		Assert.InRange(logo.material.color.a, 0.3f, 0.7f);
		game.Wait(1f);
		Assert.Equal(1f, logo.material.color.a);
		Assert.Equal(LoopHandler.UPDATE_STATE, LoopHandler.loopSubState);
		game.Wait(3.5f);
		// By 9.3s the logo has been destroyed and the main menu has replaced the splash.
		Assert.True(logo == null);
		Assert.Contains("sound show_title", Host.events);
		Assert.Equal(LoopHandler.MAIN_STATE, LoopHandler.loopMainState);
		Assert.True(Scenes.loop.buttonStartRenderer.gameObject.activeSelf);
	}

	[Fact]
	public void MainMenuLeadsToStagesAndSettingsAndBack()
	{
		StartAtMainMenu();
		Tap("buttonStart");
		Assert.Equal(LoopHandler.STAGE_STATE, LoopHandler.loopMainState);
		Tap("buttonBack02");
		Assert.Equal(LoopHandler.MAIN_STATE, LoopHandler.loopMainState);
		Tap("buttonCredits");
		Assert.Equal(LoopHandler.CREDITS_STATE, LoopHandler.loopMainState);
		Tap("buttonBack01");
		Assert.Equal(LoopHandler.MAIN_STATE, LoopHandler.loopMainState);
		Assert.False(Host.quitRequested);
	}

	[Fact]
	public void EscapeQuitsOnDesktop()
	{
		StartAtMainMenu();
		game.Command("escape");
		Assert.True(Host.quitRequested);
		Assert.True(game.finished);
	}

	[Fact]
	public void AndroidQuitAsksFirstCancelStaysQuitQuits()
	{
		StartAtMainMenu(RuntimePlatform.Android);
		Tap("buttonQuit");
		Assert.Equal("Quit Game", EtceteraAndroid.openAlert.title);
		Assert.True(EtceteraAndroid.AnswerAlert("Cancel"));
		// After Cancel, a second of play must bring no delayed quit.
		game.Wait(1);
		Assert.False(Host.quitRequested);
		Assert.Equal(LoopHandler.MAIN_STATE, LoopHandler.loopMainState);
		Tap("buttonQuit");
		Assert.True(EtceteraAndroid.AnswerAlert("Quit"));
		Assert.True(Host.quitRequested);
	}

	[Fact]
	public void CoinsSavedInOneRunShowAtTheNextStart()
	{
		string prefs = System.IO.Path.GetTempFileName();
		StartAtMainMenu(RuntimePlatform.WindowsPlayer, prefs);
		PlayerPrefs.SetInt("availableCoins", 1234);
		// Saving writes to the temp file, so the second start, which uses the same file, reads
		// 1234 from it.
		PlayerPrefs.Save();
		StartAtMainMenu(RuntimePlatform.WindowsPlayer, prefs);
		Tap("buttonStart");
		Assert.Equal("1234", Scenes.loop.textCoinsAvailable01.text);
		System.IO.File.Delete(prefs);
	}
}
