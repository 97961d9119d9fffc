/*
 * Plays the game's music and sound effects through two AudioSources held in statics, which Awake
 * copies from the inspector fields so that the static methods can be called from other classes.
 * Clips are loaded from Resources in a menu group and an in-game group, and the matching unload
 * methods drop those references again. PlayMusic, PauseMusic and StopMusic only set fadeState and
 * currentMusic; the volume ramp, clip swap and Play, Pause or Stop happen over later frames in
 * Update. PlaySoundFX maps an integer id to a loaded clip and plays it as a one-shot unless
 * LoopHandler has sound turned off. Awake must have run before any static method touches a source.
 */
using UnityEngine;

public class AudioManager : MonoBehaviour
{
	/// <summary>
	/// Music ids and sound ids are separate numbering schemes that overlap, so MENU_MUSIC and
	/// UI_BUTTON_PRESSED are both 0, and INGAME_MUSIC and UI_BUTTON_SP_PRESSED are both 1.
	/// </summary>
	public static int MENU_MUSIC;

	public static int INGAME_MUSIC = 1;

	public static int UI_BUTTON_PRESSED;

	public static int UI_BUTTON_SP_PRESSED = 1;

	public static int UI_PAUSE = 2;

	public static int UI_SHOW_TITLE = 3;

	public static int UI_TOUCH_TO_START = 4;

	public static int UI_CLEAR_DATA = 5;

	public static int BONUS_COIN = 6;

	public static int BONUS_STAR = 7;

	public static int BONUS_MAGNET = 8;

	public static int PLAYER_KICK = 9;

	public static int PLAYER_CRASH = 10;

	public static int PLAYER_INVINCIBILITY = 11;

	public static int COP_RADIO = 12;

	public static int RIVAL_LAUGH = 13;

	public static int RIVAL_KICKED = 14;

	public static int VEHICLE_HORN = 15;

	public static int VEHICLE_HIT = 16;

	public static int NONE = -1;

	public static int MUSIC_FADE_OUT_THEN_PLAY = 1;

	public static int MUSIC_FADE_OUT_THEN_PAUSE = 2;

	public static int MUSIC_FADE_OUT_THEN_STOP = 3;

	/// <summary>
	/// Defaults to 0, which keeps it apart from NONE (-1) and the three fade-out states (1 to 3).
	/// </summary>
	public static int MUSIC_FADE_IN;

	public static int fadeState = NONE;

	private static int currentMusic = NONE;

	/// <summary>
	/// Target level for a fade-in, taken from the music source in Awake.
	/// </summary>
	private static float defaultMusicVolume = 1f;

	private static AudioSource aSourceMusic;

	private static AudioSource aSourceSounds;

	private static AudioClip menuMusicClip;

	private static AudioClip inGameMusicClip;

	private static AudioClip uiButtonPressedSFX;

	private static AudioClip uiButtonSpPressedSFX;

	private static AudioClip uiPauseSFX;

	private static AudioClip uiShowTitleSFX;

	private static AudioClip uiTouchToStartSFX;

	private static AudioClip uiClearDataSFX;

	private static AudioClip bonusCoinSFX;

	private static AudioClip bonusStarSFX;

	private static AudioClip bonusMagnetSFX;

	private static AudioClip playerKickSFX;

	private static AudioClip playerCrashSFX;

	private static AudioClip playerInvincibilitySFX;

	private static AudioClip copRadioSFX;

	private static AudioClip rivalLaughSFX;

	private static AudioClip rivalKickedSFX;

	private static AudioClip vehicleHornSFX;

	private static AudioClip vehicleHitSFX;

	public AudioSource ASMusic;

	public AudioSource ASSounds;

	public virtual void Awake()
	{
		fadeState = NONE;
		currentMusic = NONE;
		aSourceMusic = ASMusic;
		aSourceSounds = ASSounds;
		// Captured before any fade has changed the volume, so fade-ins return to the level set in
		// the inspector.
		defaultMusicVolume = aSourceMusic.volume;
	}

	public static void LoadMenuAssets()
	{
		// The null checks keep the two music clips and the button clip from being loaded again on
		// repeated calls, while the other clips here are loaded on every call.
		if (menuMusicClip == null)
		{
			menuMusicClip = (AudioClip)Resources.Load("Audio/master_stoke_60_loop");
		}
		if (uiButtonPressedSFX == null)
		{
			uiButtonPressedSFX = (AudioClip)Resources.Load("Audio/SFX/button_pressed");
		}
		uiShowTitleSFX = (AudioClip)Resources.Load("Audio/SFX/show_title");
		// Touch-to-start reuses the button clip and clear-data reuses the title clip, so no extra
		// loads are needed.
		uiTouchToStartSFX = uiButtonPressedSFX;
		uiClearDataSFX = uiShowTitleSFX;
	}

	public static void LoadInGameAssets()
	{
		if (inGameMusicClip == null)
		{
			inGameMusicClip = (AudioClip)Resources.Load("Audio/master_stoke_60_loop");
		}
		uiButtonSpPressedSFX = (AudioClip)Resources.Load("Audio/SFX/button_special_pressed");
		uiPauseSFX = (AudioClip)Resources.Load("Audio/SFX/pork_voice_02");
		bonusCoinSFX = (AudioClip)Resources.Load("Audio/SFX/bonus_coin");
		bonusStarSFX = (AudioClip)Resources.Load("Audio/SFX/bonus_star");
		bonusMagnetSFX = (AudioClip)Resources.Load("Audio/SFX/bonus_magnet");
		playerKickSFX = (AudioClip)Resources.Load("Audio/SFX/player_kick");
		playerCrashSFX = (AudioClip)Resources.Load("Audio/SFX/player_crash");
		playerInvincibilitySFX = (AudioClip)Resources.Load("Audio/SFX/player_invincibility");
		copRadioSFX = (AudioClip)Resources.Load("Audio/SFX/cop_radio");
		rivalLaughSFX = (AudioClip)Resources.Load("Audio/SFX/rival_laugh");
		rivalKickedSFX = (AudioClip)Resources.Load("Audio/SFX/rival_kicked");
		vehicleHitSFX = (AudioClip)Resources.Load("Audio/SFX/vehicle_hit");
	}

	/// <summary>
	/// uiButtonPressedSFX is not cleared here, so it stays available in-game and the next
	/// LoadMenuAssets call skips reloading it.
	/// </summary>
	public static void UnloadMenuAssets()
	{
		menuMusicClip = null;
		uiShowTitleSFX = null;
		uiTouchToStartSFX = null;
		uiClearDataSFX = null;
	}

	public static void UnloadInGameAssets()
	{
		inGameMusicClip = null;
		uiButtonSpPressedSFX = null;
		uiPauseSFX = null;
		bonusCoinSFX = null;
		bonusStarSFX = null;
		bonusMagnetSFX = null;
		playerKickSFX = null;
		playerCrashSFX = null;
		playerInvincibilitySFX = null;
		copRadioSFX = null;
		rivalLaughSFX = null;
		rivalKickedSFX = null;
		vehicleHitSFX = null;
	}

	public virtual void Update()
	{
		// During a pause Update does nothing unless a fade is running, so a fade started by
		// PauseMusic can still finish while the game is paused.
		if (LoopHandler.gameInPause && fadeState == NONE)
		{
			return;
		}
		float dt = Time.deltaTime;
		// Frame time is capped at 0.0625 s, so one long frame cannot skip most of a fade; at 2
		// units per second a fade from volume 1 to 0 still takes at least 8 frames.
		if (dt > 0.0625f)
		{
			dt = 0.0625f;
		}
		if (fadeState == MUSIC_FADE_OUT_THEN_PLAY)
		{
			// Volume falls by 2 per second, so a full fade-out from 1 takes 0.5 s before the clip
			// is swapped and the fade-in starts.
			aSourceMusic.volume -= dt * 2;
			if (!(aSourceMusic.volume > 0))
			{
				aSourceMusic.volume = 0;
				fadeState = MUSIC_FADE_IN;
				// currentMusic is NONE when PlayMusic found the requested clip already assigned,
				// so the same clip is kept and only faded out and back in.
				if (currentMusic != NONE)
				{
					if (currentMusic == MENU_MUSIC)
					{
						aSourceMusic.clip = menuMusicClip;
					}
					else if (currentMusic == INGAME_MUSIC)
					{
						aSourceMusic.clip = inGameMusicClip;
					}
				}
				// The source is started only if music is enabled in LoopHandler and the source is
				// not already playing.
				if (LoopHandler.enableMusic == 1 && !aSourceMusic.isPlaying)
				{
					aSourceMusic.Play();
				}
			}
		}
		else if (fadeState == MUSIC_FADE_OUT_THEN_PAUSE)
		{
			// Pause and stop fades run at 4 per second, twice the speed of the play fade, so they
			// take 0.25 s from volume 1. The clip for currentMusic is assigned before the source
			// is paused or stopped.
			aSourceMusic.volume -= dt * 4;
			if (!(aSourceMusic.volume > 0))
			{
				aSourceMusic.volume = 0;
				fadeState = NONE;
				if (currentMusic != NONE)
				{
					if (currentMusic == MENU_MUSIC)
					{
						aSourceMusic.clip = menuMusicClip;
					}
					else if (currentMusic == INGAME_MUSIC)
					{
						aSourceMusic.clip = inGameMusicClip;
					}
				}
				if (aSourceMusic.isPlaying)
				{
					aSourceMusic.Pause();
				}
			}
		}
		else if (fadeState == MUSIC_FADE_OUT_THEN_STOP)
		{
			aSourceMusic.volume -= dt * 4;
			if (!(aSourceMusic.volume > 0))
			{
				aSourceMusic.volume = 0;
				fadeState = NONE;
				if (currentMusic != NONE)
				{
					if (currentMusic == MENU_MUSIC)
					{
						aSourceMusic.clip = menuMusicClip;
					}
					else if (currentMusic == INGAME_MUSIC)
					{
						aSourceMusic.clip = inGameMusicClip;
					}
				}
				if (aSourceMusic.isPlaying)
				{
					aSourceMusic.Stop();
				}
			}
		}
		else if (fadeState == MUSIC_FADE_IN)
		{
			// Volume rises by 2 per second until it reaches defaultMusicVolume, where it is
			// clamped and the fade ends. If the source is still not playing and music is enabled,
			// it is started then.
			aSourceMusic.volume += dt * 2;
			if (!(aSourceMusic.volume < defaultMusicVolume))
			{
				aSourceMusic.volume = defaultMusicVolume;
				fadeState = NONE;
				if (LoopHandler.enableMusic == 1 && !aSourceMusic.isPlaying)
				{
					aSourceMusic.Play();
				}
			}
		}
	}

	/// <summary>
	/// If the requested clip differs from the source's clip, the new music is recorded so that
	/// Update swaps it in after the fade-out. Otherwise currentMusic becomes NONE and the current
	/// clip fades out and back in. In-game music that is already assigned is left alone while the
	/// game is paused, and unknown ids change nothing.
	/// </summary>
	public static void PlayMusic(int music)
	{
		if (music == MENU_MUSIC)
		{
			if (aSourceMusic.clip != menuMusicClip)
			{
				fadeState = MUSIC_FADE_OUT_THEN_PLAY;
				currentMusic = music;
			}
			else
			{
				fadeState = MUSIC_FADE_OUT_THEN_PLAY;
				currentMusic = NONE;
			}
		}
		else if (music == INGAME_MUSIC)
		{
			if (aSourceMusic.clip != inGameMusicClip)
			{
				fadeState = MUSIC_FADE_OUT_THEN_PLAY;
				currentMusic = music;
			}
			else if (!LoopHandler.gameInPause)
			{
				fadeState = MUSIC_FADE_OUT_THEN_PLAY;
				currentMusic = NONE;
			}
		}
	}

	/// <summary>
	/// currentMusic is left unchanged, so when the fade ends Update assigns that clip again before
	/// pausing.
	/// </summary>
	public static void PauseMusic()
	{
		fadeState = MUSIC_FADE_OUT_THEN_PAUSE;
	}

	public static void StopMusic()
	{
		fadeState = MUSIC_FADE_OUT_THEN_STOP;
	}

	public static void PlaySoundFX(int sfx)
	{
		// Only sound effects are muted by this check; music is governed by enableMusic in Update.
		if (LoopHandler.enableSound == 0)
		{
			return;
		}
		// PlayOneShot lets effects overlap on the single sound source. Ids without a branch play
		// nothing.
		if (sfx == UI_BUTTON_PRESSED)
		{
			aSourceSounds.PlayOneShot(uiButtonPressedSFX);
		}
		else if (sfx == UI_BUTTON_SP_PRESSED)
		{
			aSourceSounds.PlayOneShot(uiButtonSpPressedSFX);
		}
		else if (sfx == UI_PAUSE)
		{
			aSourceSounds.PlayOneShot(uiPauseSFX);
		}
		else if (sfx == UI_SHOW_TITLE)
		{
			aSourceSounds.PlayOneShot(uiShowTitleSFX);
		}
		else if (sfx == UI_TOUCH_TO_START)
		{
			aSourceSounds.PlayOneShot(uiTouchToStartSFX);
		}
		else if (sfx == UI_CLEAR_DATA)
		{
			aSourceSounds.PlayOneShot(uiClearDataSFX);
		}
		else if (sfx == BONUS_COIN)
		{
			aSourceSounds.PlayOneShot(bonusCoinSFX);
		}
		else if (sfx == BONUS_STAR)
		{
			aSourceSounds.PlayOneShot(bonusStarSFX);
		}
		else if (sfx == BONUS_MAGNET)
		{
			aSourceSounds.PlayOneShot(bonusMagnetSFX);
		}
		else if (sfx == PLAYER_KICK)
		{
			aSourceSounds.PlayOneShot(playerKickSFX);
		}
		else if (sfx == PLAYER_CRASH)
		{
			aSourceSounds.PlayOneShot(playerCrashSFX);
		}
		else if (sfx == PLAYER_INVINCIBILITY)
		{
			aSourceSounds.PlayOneShot(playerInvincibilitySFX);
		}
		else if (sfx == COP_RADIO)
		{
			aSourceSounds.PlayOneShot(copRadioSFX);
		}
		else if (sfx == RIVAL_LAUGH)
		{
			aSourceSounds.PlayOneShot(rivalLaughSFX);
		}
		else if (sfx == RIVAL_KICKED)
		{
			aSourceSounds.PlayOneShot(rivalKickedSFX);
		}
		else if (sfx == VEHICLE_HIT)
		{
			aSourceSounds.PlayOneShot(vehicleHitSFX);
		}
	}
}
