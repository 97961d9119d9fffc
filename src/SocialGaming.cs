/*
 * Static layer that tracks the leaderboard service in use and its connection state, and keeps
 * unposted best scores per player between sessions. InitGameSession picks the platform and state;
 * for Play Games it also subscribes the static handlers to GPGManager events before
 * AuthenticatePlayer runs. Scores are stored in PlayerPrefs under playerIdentifier, "-" and the
 * leaderboard ID. PlayerAuthenticated reads them back and posts each positive one,
 * ReportScoreFinished zeroes them, and ReportScoreFailed keeps the higher value. Most actions
 * return early when state is DISABLED and reach the service only when platform is PLAY_GAMES.
 */
using System.Collections.Generic;
using UnityEngine;

[System.Serializable]
public class SocialGaming : MonoBehaviour
{
	/// <summary>
	/// DISABLED through CONNECTED are the values held in state.
	/// </summary>
	[System.NonSerialized]
	public static int DISABLED = -1;

	[System.NonSerialized]
	public static int DISCONNECTED = 0;

	[System.NonSerialized]
	public static int CONNECTING = 1;

	[System.NonSerialized]
	public static int CONNECTED = 2;

	[System.NonSerialized]
	public static int LOCAL = 0;

	/// <summary>
	/// NONE through HEY_ZAP are the values held in platform.
	/// </summary>
	[System.NonSerialized]
	public static int NONE = -1;

	[System.NonSerialized]
	public static int GAME_CENTER = 1;

	[System.NonSerialized]
	public static int PLAY_GAMES = 2;

	[System.NonSerialized]
	public static int HEY_ZAP = 3;

	/// <summary>
	/// Until InitGameSession runs, platform is NONE but state is DISCONNECTED, so the DISABLED
	/// checks below still pass.
	/// </summary>
	[System.NonSerialized]
	public static int platform = NONE;

	[System.NonSerialized]
	public static int state = DISCONNECTED;

	/// <summary>
	/// Set only by AuthenticationSucceededEvent and cleared on sign-out and init, so PlayerPrefs
	/// keys are scoped to the signed-in user.
	/// </summary>
	[System.NonSerialized]
	public static string playerIdentifier = string.Empty;

	[System.NonSerialized]
	public static string HIGHSCORES_BEGINNER_LB_ID = "dmracing_leaderboard_beginner";

	[System.NonSerialized]
	public static string HIGHSCORES_ADVANCED_LB_ID = "dmracing_leaderboard_advanced";

	[System.NonSerialized]
	public static int scoreStage01ToPost = 0;

	[System.NonSerialized]
	public static int scoreStage02ToPost = 0;

	[System.NonSerialized]
	public static int ACHIEVEMENTS_COUNT = 0;

	public static void UnloadUnusedGameAssets()
	{
		// The GameCenterManager object is destroyed unless Game Center is the platform and is not
		// disabled.
		if ((platform != GAME_CENTER) || (state == DISABLED))
		{
			GameObject gameCenterManager = GameObject.Find("GameCenterManager");
			if (gameCenterManager != null)
			{
				UnityEngine.Object.Destroy(gameCenterManager);
			}
		}
	}

	public static void InitGameSession(int ptf)
	{
		playerIdentifier = string.Empty;
		// Game Center returns here with platform and state left at their previous values.
		if (ptf == GAME_CENTER)
		{
			return;
		}
		if (ptf == PLAY_GAMES)
		{
			platform = ptf;
			state = DISCONNECTED;
			GPGManager.authenticationSucceededEvent += AuthenticationSucceededEvent;
			GPGManager.userSignedOutEvent += UserSignedOutEvent;
			GPGManager.authenticationFailedEvent += AuthenticationFailedEvent;
			GPGManager.submitScoreSucceededEvent += SubmitScoreSucceededEvent;
			GPGManager.submitScoreFailedEvent += SubmitScoreFailedEvent;
			AuthenticatePlayer();
		}
		else
		{
			if (ptf == HEY_ZAP)
			{
				platform = ptf;
				state = DISCONNECTED;
				AuthenticatePlayer();
			}
			else
			{
				// Any unrecognised platform disables every later call.
				platform = NONE;
				state = DISABLED;
			}
		}
	}

	/// <summary>
	/// If 1200 is stored for the beginner board, scoreStage01ToPost becomes 1200 and
	/// PostScore(1200, HIGHSCORES_BEGINNER_LB_ID) is called; zero values are not posted.
	/// </summary>
	public static void PlayerAuthenticated()
	{
		state = CONNECTED;
		scoreStage01ToPost = PlayerPrefs.GetInt(playerIdentifier + "-" + HIGHSCORES_BEGINNER_LB_ID, 0);
		scoreStage02ToPost = PlayerPrefs.GetInt(playerIdentifier + "-" + HIGHSCORES_ADVANCED_LB_ID, 0);
		if (scoreStage01ToPost > 0)
		{
			PostScore(scoreStage01ToPost, HIGHSCORES_BEGINNER_LB_ID);
		}
		if (scoreStage02ToPost > 0)
		{
			PostScore(scoreStage02ToPost, HIGHSCORES_ADVANCED_LB_ID);
		}
	}

	public static void PlayerLoggedOut()
	{
		playerIdentifier = string.Empty;
		state = DISCONNECTED;
	}

	public static void PlayerFailedToAuthenticate(string error)
	{
		state = DISCONNECTED;
	}

	/// <summary>
	/// Only the two known IDs clear their pending score and reset the stored value to 0; other IDs
	/// are ignored.
	/// </summary>
	public static void ReportScoreFinished(string leaderBoardId)
	{
		if (leaderBoardId == HIGHSCORES_BEGINNER_LB_ID)
		{
			scoreStage01ToPost = 0;
			PlayerPrefs.SetInt(playerIdentifier + "-" + HIGHSCORES_BEGINNER_LB_ID, 0);
		}
		else
		{
			if (leaderBoardId == HIGHSCORES_ADVANCED_LB_ID)
			{
				scoreStage02ToPost = 0;
				PlayerPrefs.SetInt(playerIdentifier + "-" + HIGHSCORES_ADVANCED_LB_ID, 0);
			}
		}
	}

	/// <summary>
	/// The error text is not used. With 1500 pending and 1200 stored, 1500 is saved; with 900
	/// pending, 1200 stays.
	/// </summary>
	public static void ReportScoreFailed(string error)
	{
		if (scoreStage01ToPost > 0)
		{
			int storedScore = PlayerPrefs.GetInt(playerIdentifier + "-" + HIGHSCORES_BEGINNER_LB_ID, 0);
			if (scoreStage01ToPost > storedScore)
			{
				PlayerPrefs.SetInt(playerIdentifier + "-" + HIGHSCORES_BEGINNER_LB_ID, scoreStage01ToPost);
			}
		}
		if (scoreStage02ToPost > 0)
		{
			int storedScore = PlayerPrefs.GetInt(playerIdentifier + "-" + HIGHSCORES_ADVANCED_LB_ID, 0);
			if (scoreStage02ToPost > storedScore)
			{
				PlayerPrefs.SetInt(playerIdentifier + "-" + HIGHSCORES_ADVANCED_LB_ID, scoreStage02ToPost);
			}
		}
	}

	/// <summary>
	/// PlayerAuthenticated is not called here, so stored scores are not re-posted by this handler.
	/// </summary>
	public static void AuthenticationSucceededEvent(string user_id)
	{
		state = CONNECTED;
		playerIdentifier = user_id;
	}

	public static void UserSignedOutEvent()
	{
		playerIdentifier = string.Empty;
		state = DISCONNECTED;
	}

	public static void AuthenticationFailedEvent(string error)
	{
		state = DISCONNECTED;
	}

	public static void SubmitScoreSucceededEvent(string leaderboardId, Dictionary<string, object> dict)
	{
	}

	public static void SubmitScoreFailedEvent(string leaderboardId, string error)
	{
	}

	/// <summary>
	/// Only Play Games does anything here: if not signed in, it initialises the service and marks
	/// CONNECTING unless already CONNECTED. HEY_ZAP sets nothing.
	/// </summary>
	public static void AuthenticatePlayer()
	{
		if (state != DISABLED)
		{
			if (platform != GAME_CENTER)
			{
				if (platform == PLAY_GAMES)
				{
					if (!PlayGameServices.isSignedIn())
					{
						PlayGameServices.init("YOUR_CLIENT_ID.apps.googleusercontent.com", false, false, true);
						PlayGameServices.setToastSettings(GPGToastPlacement.BOTTOM_CENTER);
						if (state != CONNECTED)
						{
							state = CONNECTING;
						}
					}
				}
			}
		}
	}

	/// <summary>
	/// After authenticate, sign-in is checked again, so leaderboards open only if sign-in has
	/// completed by then.
	/// </summary>
	public static void ShowLeaderboards()
	{
		if (state != DISABLED)
		{
			if (platform != GAME_CENTER)
			{
				if (platform == PLAY_GAMES)
				{
					if (PlayGameServices.isSignedIn())
					{
						PlayGameServices.showLeaderboards();
					}
					else
					{
						PlayGameServices.authenticate();
						if (state != CONNECTED)
						{
							state = CONNECTING;
						}
						if (PlayGameServices.isSignedIn())
						{
							PlayGameServices.showLeaderboards();
						}
					}
				}
			}
		}
	}

	/// <summary>
	/// True only for Play Games with an active sign-in.
	/// </summary>
	public static bool IsPlayerAuthenticated()
	{
		bool result;
		if (state == DISABLED)
		{
			result = false;
		}
		else
		{
			if (platform == GAME_CENTER)
			{
				result = false;
			}
			else
			{
				if (platform == PLAY_GAMES)
				{
					result = PlayGameServices.isSignedIn();
				}
				else
				{
					result = false;
				}
			}
		}
		return result;
	}

	/// <summary>
	/// Pending scores are zeroed only for Game Center; the PlayerPrefs values are left as they are.
	/// </summary>
	public static void ClearSocialGamingData()
	{
		if (state != DISABLED)
		{
			if (platform == GAME_CENTER)
			{
				scoreStage01ToPost = 0;
				scoreStage02ToPost = 0;
			}
		}
	}

	/// <summary>
	/// The internal ID is mapped to the Play Games leaderboard ID. When not signed in, or with an
	/// unknown ID, nothing is submitted and nothing is saved.
	/// </summary>
	public static void PostScore(int score, string leaderboardID)
	{
		if (state != DISABLED)
		{
			if (platform != GAME_CENTER)
			{
				if (platform == PLAY_GAMES)
				{
					if (PlayGameServices.isSignedIn())
					{
						if (leaderboardID == HIGHSCORES_BEGINNER_LB_ID)
						{
							PlayGameServices.submitScore("YOUR_BEGINNER_LEADERBOARD_ID", score);
						}
						else
						{
							if (leaderboardID == HIGHSCORES_ADVANCED_LB_ID)
							{
								PlayGameServices.submitScore("YOUR_ADVANCED_LEADERBOARD_ID", score);
							}
						}
					}
				}
			}
		}
	}

	/// <summary>
	/// The platform is not checked. A missing sign-in runs UserSignedOutEvent, which clears
	/// playerIdentifier and sets DISCONNECTED.
	/// </summary>
	public static bool CheckConnectionToGooglePlus()
	{
		bool result;
		if (state == DISABLED)
		{
			result = false;
		}
		else
		{
			if (!PlayGameServices.isSignedIn())
			{
				UserSignedOutEvent();
				result = false;
			}
			else
			{
				result = true;
			}
		}
		return result;
	}

	public virtual void Main()
	{
	}
}
