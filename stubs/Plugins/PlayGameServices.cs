// Stand-in for the Play Game Services plugin: sign-in, leaderboards and score posting.
// No player is ever signed in, so a sign-in request reports failure; only a test's own call
// (SignInForTest) signs a player in, so that score posting can be checked.
using System;
using System.Collections.Generic;

public enum GPGToastPlacement
{
	BOTTOM_CENTER
}

public static class GPGManager
{
	public static Action<string> authenticationSucceededEvent;
	public static Action<string> authenticationFailedEvent;
	public static Action userSignedOutEvent;
	public static Action<string, Dictionary<string, object>> submitScoreSucceededEvent;
	public static Action<string, string> submitScoreFailedEvent;

	internal static void Reset()
	{
		authenticationSucceededEvent = null;
		authenticationFailedEvent = null;
		userSignedOutEvent = null;
		submitScoreSucceededEvent = null;
		submitScoreFailedEvent = null;
	}
}

public static class PlayGameServices
{
	public static string signedInPlayer;

	// Test-facing records: scores posted while signed in (leaderboard id, score), and how often
	// the leaderboards were shown.
	public static readonly List<KeyValuePair<string, long>> submittedScores = new List<KeyValuePair<string, long>>();
	public static int leaderboardsShown;

	// Test-facing: signs the player in and tells the game.
	public static void SignInForTest(string playerId)
	{
		signedInPlayer = playerId;
		if (GPGManager.authenticationSucceededEvent != null)
			GPGManager.authenticationSucceededEvent(playerId);
	}

	public static void init(string clientId, bool requestAppStateScope, bool fetchMetadataAfterAuthentication, bool pauseUnityWhileShowingFullScreenViews)
	{
	}

	public static void setToastSettings(GPGToastPlacement placement)
	{
	}

	public static bool isSignedIn()
	{
		return signedInPlayer != null;
	}

	public static void authenticate()
	{
		if (isSignedIn())
		{
			if (GPGManager.authenticationSucceededEvent != null)
				GPGManager.authenticationSucceededEvent(signedInPlayer);
		}
		else if (GPGManager.authenticationFailedEvent != null)
			GPGManager.authenticationFailedEvent("No player signed in");
	}

	public static void showLeaderboards()
	{
		if (isSignedIn())
			leaderboardsShown++;
	}

	public static void submitScore(string leaderboardId, long score)
	{
		if (!isSignedIn())
		{
			if (GPGManager.submitScoreFailedEvent != null)
				GPGManager.submitScoreFailedEvent(leaderboardId, "No player signed in");
			return;
		}
		submittedScores.Add(new KeyValuePair<string, long>(leaderboardId, score));
		Dictionary<string, object> result = new Dictionary<string, object>();
		result["score"] = score;
		if (GPGManager.submitScoreSucceededEvent != null)
			GPGManager.submitScoreSucceededEvent(leaderboardId, result);
	}

	internal static void Reset()
	{
		signedInPlayer = null;
		submittedScores.Clear();
		leaderboardsShown = 0;
	}
}
