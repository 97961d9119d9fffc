/*
 * Each test writes a temporary prefs file of key=value lines, starts the game with it and runs to
 * the main menu, then taps buttons through the GameTest helpers. It checks both the game's static
 * fields and what the game wrote back to that file. On Android, EtceteraAndroid.openAlert exposes
 * the dialog the game opened and AnswerAlert presses one of its buttons. The billing, ad, offer
 * and leaderboard plugin classes record what the game asked of them. Creating a NewProcess resets
 * every static and plugin, so a second StartAtMainMenu on the same file shows only what was
 * persisted.
 */
using System;
using System.IO;
using System.Linq;
using UnityEngine;
using Xunit;

// Settings, stage select, shop and the plugins' answers, from the start, as the example runs
// them (the main menu itself: StartTests).
public class MenuTests : GameTest, IDisposable
{
	/// <summary>
	/// Constants, so the platforms can appear in InlineData attribute arguments.
	/// </summary>
	private const RuntimePlatform Desktop = RuntimePlatform.WindowsPlayer, Android = RuntimePlatform.Android;

	/// <summary>
	/// Path of this test's temporary prefs file. Go sets it and Dispose deletes it; it stays null
	/// when Go was never called.
	/// </summary>
	private string prefs;

	// A new start of the program: the game's statics and the plugins back to their first values.
	private class NewProcess : GameTest { }

	/// <summary>
	/// xUnit calls Dispose after every test, so the temporary file is removed even when an
	/// assertion failed.
	/// </summary>
	public void Dispose()
	{
		if(prefs != null)
			File.Delete(prefs);
	}

	// Starts at the main menu with these saved prefs (key=value lines), then taps the buttons.
	private void Go(RuntimePlatform platform, string[] saved, params string[] buttons)
	{
		// GetTempFileName creates an empty file, which WriteAllLines then overwrites with the
		// given lines.
		prefs = Path.GetTempFileName();
		File.WriteAllLines(prefs, saved);
		StartAtMainMenu(platform, prefs);
		foreach(string button in buttons)
			Tap(button);
	}

	// The value in the prefs file (what was saved), -1 when absent.
	private int Saved(string key)
	{
		// Matching on key plus "=" keeps a key from matching a longer key that starts with it, and
		// the first matching line wins. For example, "availableCoins=7000" gives 7000. A value
		// that is not an integer makes int.Parse throw.
		string line = File.ReadAllLines(prefs).FirstOrDefault(l => l.StartsWith(key + "="));
		return line == null ? -1 : int.Parse(line.Substring(key.Length + 1));
	}

	private static string[] Seen(params string[] more)
	{
		// Builds howTo0-show=2 up to howTo(HOW_TO_COUNT-1)-show=2, the same values the game saves
		// in the first test, then appends the extra pairs.
		return Enumerable.Range(0, LoopHandler.HOW_TO_COUNT).Select(i => "howTo" + i + "-show=2").Concat(more).ToArray();
	}

	private static AudioSource Music()
	{
		return GameObject.Find("AudioManager").GetComponent<AudioManager>().ASMusic;
	}

	private static bool[] OffMarks()
	{
		LoopHandler l = Scenes.loop;
		// Order is how-to, music, sound. True means that setting's "off" mark is showing.
		return new[] { l.buttonHowToOffRenderer.gameObject.activeSelf, l.buttonMusicOffRenderer.gameObject.activeSelf, l.buttonSoundOffRenderer.gameObject.activeSelf };
	}

	private static void Answer(string button)
	{
		// Fails the test, naming the button, when AnswerAlert reports false for it.
		Assert.True(EtceteraAndroid.AnswerAlert(button), button);
	}

	[Fact]
	public void SettingsTogglesSwitchAndAreSavedForTheNextStart()
	{
		// From the menu: the credits button, then each of the three "on" buttons, which turns all
		// three settings off.
		Go(Desktop, new string[0], "buttonCredits", "buttonHowToOn", "buttonMusicOn", "buttonSoundOn");
		game.Wait(1);
		Assert.False(Music().isPlaying);
		Assert.Equal(new[] { true, true, true }, OffMarks());
		// Quitting and then starting a new process from the same file shows what was saved.
		game.Command("quit");
		new NewProcess();
		StartAtMainMenu(Desktop, prefs);
		// With music and sound saved off, the whole start to the main menu records no sound event.
		Assert.DoesNotContain(Host.events, e => e.StartsWith("sound "));
		Assert.Equal(new[] { 0, 0, 0 }, new[] { Saved("howToOn"), Saved("musicOn"), Saved("soundOn") });
		Assert.All(Enumerable.Range(0, LoopHandler.HOW_TO_COUNT), i => Assert.Equal(2, Saved("howTo" + i + "-show")));
		Tap("buttonCredits");
		Assert.Equal(new[] { true, true, true }, OffMarks());
		Tap("buttonHowToOn");
		Tap("buttonMusicOn");
		Tap("buttonSoundOn");
		// Turning all three back on restarts the music, hides every off mark, and leaves every
		// entry of howToTextsNeededList at 0.
		Assert.True(Music().isPlaying);
		Assert.Equal(new[] { false, false, false }, OffMarks());
		Assert.Equal(new[] { 1, 1, 1 }, new[] { LoopHandler.enableHowToPlay, LoopHandler.enableMusic, LoopHandler.enableSound });
		Assert.All(LoopHandler.howToTextsNeededList, v => Assert.Equal(0, v));
		Host.events.Clear();
		Tap("buttonBack01");
		// Sound is on again, so the back button's press sound is heard.
		Assert.Contains("sound button_pressed", Host.events);
	}

	[Theory, InlineData(Desktop), InlineData(Android)]
	public void ClearDataKeepsWhatWasEarnedAndResetsTheSettings(RuntimePlatform platform)
	{
		string[] kept = { "availableCoins=7000", "stage02UnlockState=1", "coinsFrequencyLevel=3", "starsFrequencyLevel=2", "magnetDurationLevel=4",
			"invincibilityDurationLevel=5", "lifeCount=6", "avoidCopCount=8", "dmracing_content_1_no.ads=1" };
		// The file holds the earned values plus music and sound off, and every how-to panel at 2,
		// so clearing has something to reset.
		Go(platform, Seen(kept.Concat(new[] { "musicOn=0", "soundOn=0" }).ToArray()), "buttonCredits", "buttonClearData");
		if(platform == Android)
		{
			Assert.Equal("Clear Data", EtceteraAndroid.openAlert.title);
			game.Wait(1);
			Assert.Equal(0, LoopHandler.enableMusic);
			Assert.Equal(2, PlayerPrefs.GetInt("howTo0-show"));
			Answer("Clear");
		}
		game.Wait(1);
		Assert.Contains("sound show_title", Host.events);
		Assert.True(Music().isPlaying);
		Assert.Equal(new[] { false, false, false }, OffMarks());
		// Each earned pair, such as "lifeCount=6", is read back from the file unchanged.
		foreach(string pair in kept)
			Assert.Equal(pair, pair.Split('=')[0] + "=" + Saved(pair.Split('=')[0]));
		new NewProcess();
		StartAtMainMenu(platform, prefs);
		// After a restart the settings are all on again, the how-to list is back to 0, and the
		// kept coins and removed ads still apply.
		Assert.Equal(new[] { 1, 1, 1 }, new[] { LoopHandler.enableHowToPlay, LoopHandler.enableMusic, LoopHandler.enableSound });
		Assert.All(LoopHandler.howToTextsNeededList, v => Assert.Equal(0, v));
		Assert.Equal(7000, LoopHandler.availableCoins);
		Assert.True(LoopHandler.adsRemoved);
	}

	[Theory]
	[InlineData(Desktop, 4999)]
	[InlineData(Desktop, 5000)]
	[InlineData(Android, 4999)]
	[InlineData(Android, 5000)]
	public void AdvancedUnlocksForFiveThousandCoinsAndStartsAnAdvancedRun(RuntimePlatform platform, int coins)
	{
		// 5000 is the unlock price: 4999 fails by one coin and 5000 spends everything, leaving 0.
		bool enough = coins >= 5000;
		Go(platform, Seen("availableCoins=" + coins), "buttonStart");
		Assert.Equal("" + coins, Scenes.loop.textCoinsAvailable01.text);
		Tap("buttonStage02");
		if(platform == Android)
		{
			// Android asks first: with enough coins the buttons are "Unlock Now!" and "Cancel",
			// otherwise only "Ok". Nothing changes until the first button is pressed.
			Assert.Equal(enough ? new[] { "Unlock Now!", "Cancel" } : new[] { "Ok" }, EtceteraAndroid.openAlert.buttons);
			Assert.Equal(0, LoopHandler.stage02UnlockState);
			Answer(EtceteraAndroid.openAlert.buttons[0]);
		}
		Assert.Equal(enough ? 1 : 0, LoopHandler.stage02UnlockState);
		Assert.Equal(enough ? 0 : coins, LoopHandler.availableCoins);
		Assert.Equal("" + LoopHandler.availableCoins, Scenes.loop.textCoinsAvailable01.text);
		if(enough)
			Assert.Equal(new[] { 1, 0 }, new[] { Saved("stage02UnlockState"), Saved("availableCoins") });
		// Once unlocked, the same button starts the Advanced run. Without enough coins the test
		// starts Beginner instead.
		Tap(enough ? "buttonStage02" : "buttonStage01");
		game.Wait(1);
		Assert.Equal(LoopHandler.PLAY_STATE, LoopHandler.loopMainState);
		Assert.Equal(enough ? StageHandler.STAGE_ADVANCED_MODE : StageHandler.STAGE_BEGINNER_MODE, StageHandler.stageMode);
	}

	[Theory]
	[InlineData(Desktop, 39999)]
	[InlineData(Desktop, 40000)]
	[InlineData(Android, 39999)]
	[InlineData(Android, 40000)]
	public void RemoveAdsForFortyThousandCoins(RuntimePlatform platform, int coins)
	{
		// 40000 is the price: 39999 leaves ads on and the coins untouched, and 40000 spends them
		// all.
		bool enough = coins >= 40000;
		Go(platform, new[] { "availableCoins=" + coins }, "buttonStart", "buttonRemoveAds");
		if(platform == Android)
		{
			Assert.Equal(enough ? new[] { "Remove Now!", "Cancel" } : new[] { "Ok" }, EtceteraAndroid.openAlert.buttons);
			Assert.False(LoopHandler.adsRemoved);
			Answer(EtceteraAndroid.openAlert.buttons[0]);
		}
		Assert.Equal(enough, LoopHandler.adsRemoved);
		// The remove-ads button hides once ads are removed.
		Assert.Equal(!enough, Scenes.loop.buttonRemoveAdsRenderer.gameObject.activeSelf);
		Assert.Equal(enough ? 0 : coins, LoopHandler.availableCoins);
		if(enough)
			Assert.Equal(new[] { 1, 0 }, new[] { Saved("dmracing_content_1_no.ads"), Saved("availableCoins") });
	}

	[Theory]
	[InlineData(1, 250, "coinsFrequencyLevel")]
	[InlineData(2, 750, "starsFrequencyLevel")]
	[InlineData(3, 750, "magnetDurationLevel")]
	[InlineData(4, 1250, "invincibilityDurationLevel")]
	public void UpgradesCostMoreEachLevelUpToMaxLevel(int item, int cost, string key)
	{
		// 20000 covers every level of the dearest item: 1250 × (1+2+3+4+5) = 18750.
		int coins = 20000;
		Go(Desktop, new[] { "availableCoins=" + coins }, "buttonStart", "buttonShop");
		TextMesh costText = (TextMesh)typeof(LoopHandler).GetField("textItem0" + item + "Cost").GetValue(Scenes.loop);
		MeshRenderer[] marks = (MeshRenderer[])typeof(LoopHandler).GetField("eItem0" + item + "LevelsRendererList").GetValue(Scenes.loop);
		// Level n costs cost × n. For item 1 that is 250, 500, 750, 1000 and 1250, so 20000 drops
		// to 16250. The sixth tap at "max level" spends nothing, and each tap lights one more
		// level mark.
		for(int level = 1; level <= 6; level++)
		{
			Assert.Equal(level < 6 ? cost * level + " coins" : "max level", costText.text);
			Assert.Equal(level - 1, marks.Count(m => m.enabled));
			Tap("buttonItemPurchase0" + item);
			coins -= level < 6 ? cost * level : 0;
			Assert.Equal("" + coins, Scenes.loop.textCoinsAvailable02.text);
		}
		Assert.Equal(new[] { 6, coins }, new[] { Saved(key), Saved("availableCoins") });
	}

	[Theory]
	[InlineData(5, 400, "lifeCount", 3)]
	[InlineData(6, 200, "avoidCopCount", 4)]
	public void LivesAndAvoidCopsCostTheSameEachUpToNine(int item, int cost, string key, int count)
	{
		Go(Desktop, new[] { "availableCoins=9000" }, "buttonStart", "buttonShop");
		TextMesh countText = item == 5 ? Scenes.loop.textShopLifeUpCount : Scenes.loop.textShopAvoidCopCount;
		// The counts start at 3 lives and 4 avoid-cops. The loop taps once more at 9, and that tap
		// buys nothing, so lives make 6 purchases: 9000 − 6 × 400 = 6600 saved.
		for(int n = count; n <= 9; n++)
		{
			Assert.Equal("[" + n + "]", countText.text);
			Tap("buttonItemPurchase0" + item);
		}
		Assert.Equal(new[] { 9, 9000 - (9 - count) * cost }, new[] { Saved(key), Saved("availableCoins") });
	}

	[Fact]
	public void AndroidUpgradeSpendsItsCostAndTooFewCoinsLeadToTheCoinsShop()
	{
		// The coin service is reachable with a balance of 1000, which the Android start takes as
		// the coin count.
		TapjoyPlugin.MakeReachableForTest(1000);
		Go(Android, new string[0], "buttonStart", "buttonShop", "buttonItemPurchase01");
		// Buying item 1 at 250 leaves 750 both in the game and in the coin service's balance.
		Assert.Equal(750, LoopHandler.availableCoins);
		Assert.Equal(750, TapjoyPlugin.pointsBalance);
		// Item 4 costs 1250, more than the 750 left, so a dialog offers the coins shop and the
		// level stays at 1.
		Tap("buttonItemPurchase04");
		Assert.Equal("Need more Coins?", EtceteraAndroid.openAlert.title);
		Assert.Equal(1, LoopHandler.invincibilityDurationLevel);
		Answer("Get Coins!");
		game.Wait(1.5f);
		Assert.Equal(LoopHandler.SHOP_COINS_STATE, LoopHandler.loopMainState);
	}

	[Theory]
	[InlineData(Desktop, 1, 5000)]
	[InlineData(Desktop, 2, 15000)]
	[InlineData(Desktop, 3, 40000)]
	[InlineData(Desktop, 4, 100000)]
	[InlineData(Desktop, 5, 250000)]
	[InlineData(Android, 1, 5000)]
	[InlineData(Android, 2, 15000)]
	[InlineData(Android, 3, 40000)]
	[InlineData(Android, 4, 100000)]
	[InlineData(Android, 5, 250000)]
	public void CoinPacksAddTheirCoins(RuntimePlatform platform, int pack, int coins)
	{
		Go(platform, new[] { "availableCoins=100" }, "buttonStart", "buttonShop", "buttonBuyCoins");
		// The next purchase is set to succeed, and each pack adds its fixed amount to the 100
		// coins already held, on both platforms.
		GoogleIAB.SucceedNextPurchase();
		Tap("buttonCoinsPurchase0" + pack);
		Assert.Equal(100 + coins, LoopHandler.availableCoins);
		Assert.Equal("" + (100 + coins), Scenes.loop.textCoinsAvailable03.text);
		if(platform == Android)
		{
			// On Android no purchase is left in ownedPurchases, the new total is saved at once,
			// and a reward dialog opens.
			Assert.Empty(GoogleIAB.ownedPurchases);
			Assert.Equal(100 + coins, Saved("availableCoins"));
			Assert.Equal("New Reward:", EtceteraAndroid.openAlert.title);
		}
	}

	[Theory]
	[InlineData(true, "Purchase Failed")]
	[InlineData(false, "Service Unavailable")]
	public void AndroidUnpaidOrUnsupportedPurchaseAddsNoCoins(bool billing, string alert)
	{
		// With billing supported but no success set the alert is "Purchase Failed"; without
		// billing it is "Service Unavailable". Either way the 100 coins are unchanged in memory
		// and on file.
		GoogleIAB.billingSupported = billing;
		Go(Android, new[] { "availableCoins=100" }, "buttonStart", "buttonShop", "buttonBuyCoins", "buttonCoinsPurchase01");
		Assert.Equal(alert, EtceteraAndroid.openAlert.title);
		Assert.Equal(100, LoopHandler.availableCoins);
		Assert.Equal(100, Saved("availableCoins"));
	}

	[Theory, InlineData(Desktop), InlineData(Android)]
	public void FreeCoinsAsksForAVideoAndAddsNothingWithoutOne(RuntimePlatform platform)
	{
		Go(platform, new[] { "availableCoins=100" }, "buttonStart", "buttonFreeCoins");
		// One video offer is requested, and without a video no coins are added and no dialog
		// opens, on either platform.
		Assert.Equal(1, AdColony.offersRequested);
		Assert.Equal(100, LoopHandler.availableCoins);
		Assert.Null(EtceteraAndroid.openAlert);
	}

	[Fact]
	public void AndroidMoreGamesOpensThePublisherPageWhenTheOfferCannotLoad()
	{
		// GameTest's constructor sets reachability to NotReachable, so the offer cannot load and
		// the button opens a store search URL instead, exactly once.
		Go(Android, new string[0]);
		Host.events.Clear();
		Tap("buttonMoreGames");
		Assert.Single(Host.events, e => e.StartsWith("url market://search?q=pub:"));
	}

	[Theory]
	[InlineData(Desktop, -1, 0)]
	[InlineData(Android, 1, 1)]
	public void LeaderboardsAskToSignInOnAndroidAndShowOnceSignedIn(RuntimePlatform platform, int state, int boards)
	{
		// On desktop the state stays −1 and no leaderboards are shown even after signing in. On
		// Android the first tap sets the state to 1, and after sign-in the second tap shows the
		// leaderboards once.
		Go(platform, new string[0], "buttonSocialGaming");
		Assert.Equal(state, SocialGaming.state);
		Assert.Equal(0, PlayGameServices.leaderboardsShown);
		PlayGameServices.SignInForTest("player");
		Tap("buttonSocialGaming");
		Assert.Equal(boards, PlayGameServices.leaderboardsShown);
	}

	[Fact]
	public void AndroidStartTakesTheCoinServiceBalanceOnceThenKeepsTheSavedCoins()
	{
		TapjoyPlugin.MakeReachableForTest(1000);
		Go(Android, new[] { "availableCoins=50" });
		// The first start adds the service's 1000 to the saved 50, saves 1050 and writes
		// need_coins=2.
		Assert.Equal(new[] { 1050, 2 }, new[] { Saved("availableCoins"), Saved("need_coins") });
		new NewProcess();
		TapjoyPlugin.MakeReachableForTest(300);
		StartAtMainMenu(Android, prefs);
		// On the next start the service's 300 is ignored: the saved 1050 stays, and the service
		// balance is set to match it.
		Assert.Equal(new[] { 1050, 1050 }, new[] { LoopHandler.availableCoins, TapjoyPlugin.pointsBalance });
		new NewProcess();
		// A third start, without setting up the coin service, still shows the saved 1050 on the
		// stage-select screen.
		StartAtMainMenu(Android, prefs);
		Tap("buttonStart");
		Assert.Equal("1050", Scenes.loop.textCoinsAvailable01.text);
	}

	[Fact]
	public void AndroidBannerShowsOutOfPlayAndInterstitialsFollowTheMenuFrequencyAndTime()
	{
		// A reachable network lets the ad plugins answer. The 40000 coins pay for removing ads at
		// the end.
		Host.reachability = NetworkReachability.ReachableViaLocalAreaNetwork;
		Go(Android, Seen("availableCoins=40000"), "buttonStart", "buttonStage01");
		game.Wait(4.5f);
		Assert.True(AdMobAndroid.bannerShown);
		Tap("buttonPause");
		// Resuming play hides the banner, pausing shows it again, and going back to the menu hides
		// it.
		Tap("buttonResume01");
		Assert.False(AdMobAndroid.bannerShown);
		Tap("buttonPause");
		Assert.True(AdMobAndroid.bannerShown);
		Tap("buttonMenu01");
		game.Wait(2);
		Assert.Equal(LoopHandler.MAIN_STATE, LoopHandler.loopMainState);
		Assert.False(AdMobAndroid.bannerShown);
		Assert.Equal(new[] { 2, 0 }, new[] { AppFlood.preloadsRequested, EtceteraAndroid.reviewRequests });
		// Each entry re-enters the main menu through credits and back. Entries 0 and 6 wait 100 s
		// first and the others wait 1 s. The listed counts show the interstitial preload rising
		// only at entries 2 and 6, and the review request rising at each entry except 2 and 6.
		int[] preloads = { 2, 2, 3, 3, 3, 3, 4 }, reviews = { 1, 2, 2, 3, 4, 5, 5 };
		for(int entry = 0; entry < preloads.Length; entry++)
		{
			game.Wait(entry == 0 || entry == 6 ? 100 : 1);
			Tap("buttonCredits");
			Tap("buttonBack01");
			game.Wait(1);
			Assert.Equal(new[] { preloads[entry], reviews[entry] }, new[] { AppFlood.preloadsRequested, EtceteraAndroid.reviewRequests });
		}
		Tap("buttonStart");
		Tap("buttonRemoveAds");
		Answer("Remove Now!");
		// After ads are removed from the shop, no banner is created.
		Assert.False(AdMobAndroid.bannerCreated);
	}
}
