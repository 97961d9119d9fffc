/*
 * Checks how leaderboard scores wait and get posted. A failed report keeps the pending score in
 * PlayerPrefs under a key built from the player identifier and board, and a finished report zeroes
 * it. Signing in submits what is stored, and a session with no platform submits nothing.
 */
using UnityEngine;
using Xunit;

// Pending scores per player and board.
public class SocialGamingTests : GameTest
{
	private const string Beginner = "p1-dmracing_leaderboard_beginner";

	[Fact]
	public void FailedReportKeepsTheHigherPendingScoreAndFinishedReportClearsIt()
	{
		Boot(() => { });
		SocialGaming.InitGameSession(SocialGaming.PLAY_GAMES);
		SocialGaming.playerIdentifier = "p1";

		SocialGaming.scoreStage01ToPost = 120;
		SocialGaming.ReportScoreFailed("offline");
		SocialGaming.scoreStage01ToPost = 100;
		// The lower 100 failing second must leave the stored 120 in place.
		SocialGaming.ReportScoreFailed("offline");
		Assert.Equal(120, PlayerPrefs.GetInt(Beginner, 0));

		SocialGaming.ReportScoreFinished(SocialGaming.HIGHSCORES_BEGINNER_LB_ID);
		Assert.Equal(0, SocialGaming.scoreStage01ToPost);
		// Reading with a default of -1 means a result of 0 proves the key was written as zero, not
		// left absent.
		Assert.Equal(0, PlayerPrefs.GetInt(Beginner, -1));
	}

	[Fact]
	public void SignInPostsWhatIsPending()
	{
		Boot(() => { });
		SocialGaming.InitGameSession(SocialGaming.PLAY_GAMES);
		Assert.NotEqual(SocialGaming.CONNECTED, SocialGaming.state);
		PlayerPrefs.SetInt(Beginner, 300);

		PlayGameServices.SignInForTest("p1");
		SocialGaming.PlayerAuthenticated();

		Assert.Equal(SocialGaming.CONNECTED, SocialGaming.state);
		Assert.Contains(PlayGameServices.submittedScores, s => s.Value == 300);
	}

	[Fact]
	public void UnknownPlatformDisablesScorePosting()
	{
		Boot(() => { });
		SocialGaming.InitGameSession(SocialGaming.NONE);
		PlayGameServices.SignInForTest("p1");
		SocialGaming.PostScore(50, SocialGaming.HIGHSCORES_BEGINNER_LB_ID);
		Assert.Empty(PlayGameServices.submittedScores);
	}
}
