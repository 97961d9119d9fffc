/*
 * Each test builds a bare scene with one AudioManager whose music and effect AudioSources are
 * separate components, loads both asset sets, and then drives AudioManager's static methods.
 * Host.Wait advances simulated time between checks. Every clip played shows up in Host.events as a
 * "sound <clip>" entry, so the assertions read both the sources' state and that event list.
 */
using UnityEngine;
using Xunit;

// Music fades out and in on a switch, pause and stop fade out, effects play their clip.
public class AudioManagerTests : GameTest
{
	private AudioSource music, sounds;

	private void BootAudio()
	{
		Boot(() =>
		{
			GameObject go = new GameObject("AudioManager");
			music = go.AddComponent<AudioSource>();
			sounds = go.AddComponent<AudioSource>();
			AudioManager manager = go.AddComponent<AudioManager>();
			manager.ASMusic = music;
			manager.ASSounds = sounds;
		});
		AudioManager.LoadMenuAssets();
		AudioManager.LoadInGameAssets();
		// Clearing here drops whatever booting and asset loading recorded, so the event checks
		// below see only the sounds the test itself plays.
		Host.events.Clear();
	}

	[Fact]
	public void MusicSwitchFadesOutThenPlaysTheNewClipAndFadesIn()
	{
		BootAudio();
		AudioManager.PlayMusic(AudioManager.MENU_MUSIC);
		Host.Wait(0.25f);
		// At 0.25 s the volume is mid-fade, near 0.5. By 0.55 s the menu clip is playing, and by
		// 1.15 s in all it has faded fully back to 1 with fadeState back at NONE.
		Assert.InRange(music.volume, 0.4f, 0.6f);
		Host.Wait(0.3f);
		Assert.True(music.isPlaying);
		Assert.Equal("master_stoke_60_loop", music.clip.name);
		Assert.Contains("sound master_stoke_60_loop", Host.events);
		Host.Wait(0.6f);
		Assert.Equal(1f, music.volume);
		Assert.Equal(AudioManager.NONE, AudioManager.fadeState);
	}

	[Fact]
	public void PauseAndStopFadeOutToSilence()
	{
		BootAudio();
		AudioManager.PlayMusic(AudioManager.MENU_MUSIC);
		Host.Wait(1.2f);
		AudioManager.PauseMusic();
		Host.Wait(0.3f);
		Assert.False(music.isPlaying);
		Assert.Equal(0f, music.volume);

		AudioManager.PlayMusic(AudioManager.MENU_MUSIC);
		Host.Wait(1.2f);
		Assert.True(music.isPlaying);
		AudioManager.StopMusic();
		Host.Wait(0.3f);
		Assert.False(music.isPlaying);
	}

	[Fact]
	public void EffectPlaysItsClipUnlessSoundIsOff()
	{
		BootAudio();
		AudioManager.PlaySoundFX(AudioManager.BONUS_COIN);
		Assert.Equal(new[] { "sound bonus_coin" }, Host.events);

		LoopHandler.enableSound = 0;
		AudioManager.PlaySoundFX(AudioManager.PLAYER_CRASH);
		// With enableSound at 0 the crash effect adds no event, so the single coin entry from
		// before is still the only one.
		Assert.Single(Host.events);
	}
}
