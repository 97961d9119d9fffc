/*
 * Tests reach a run through the real menu taps. They then use reflection to place pool elements
 * just ahead of the bike or to move a timer near its limit, and step simulated time with game.Wait
 * or WaitFor until a state changes. Host.holding and Host.horizontal supply the hold and steering
 * input. Host.events lists the sounds played, and game.Status() gives the on-screen notices.
 */
using System;
using System.Reflection;
using UnityEngine;
using Xunit;

// A run and its effects, from the start, main menu -> buttonStart -> stage,
// with the tutorial off unless it is the job; things are put where they must meet.
public class RunTests : GameTest
{
	/// <summary>
	/// These flags reach public and private instance fields only, not statics.
	/// </summary>
	private const BindingFlags ANY = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic;

	/// <summary>
	/// A misspelt field name makes GetField return null, and the call then throws
	/// NullReferenceException.
	/// </summary>
	private static T Get<T>(object o, string field) { return (T)o.GetType().GetField(field, ANY).GetValue(o); }
	private static void Set(object o, string field, object value) { o.GetType().GetField(field, ANY).SetValue(o, value); }

	private static StageHandler Stage { get { return Scenes.loop.stageScript; } }
	private static ElementsGenerator Generator { get { return Stage.generatorScript; } }
	private static Transform Bike { get { return PlayerHandler.objectTransform; } }
	private static PlayerHandler Player { get { return Bike.GetComponent<PlayerHandler>(); } }
	/// <summary>
	/// The run goes toward −z, so Ahead(10) is 10 units in front of the bike, at ground height,
	/// shifted sideways by x.
	/// </summary>
	private static Vector3 Ahead(float z, float x = 0) { return new Vector3(Bike.position.x + x, 0, Bike.position.z - z); }

	// From the start to a run on Beginner; returns once the stage updates and its pools have started.
	private void StartRun(bool tutorial = false, RuntimePlatform platform = RuntimePlatform.WindowsPlayer)
	{
		StartAtMainMenu(platform);
		// This must be set before the stage tap, because the run reads it as it starts.
		if(!tutorial)
			LoopHandler.enableHowToPlay = 0;
		Tap("buttonStart");
		Tap("buttonStage01");
		WaitFor(() => StageHandler.stageState == StageHandler.UPDATING, 10);
		if(!tutorial)
			game.Wait(0.1f);
	}

	private void WaitFor(Func<bool> condition, float seconds)
	{
		// t counts simulated seconds in FrameTime steps. The condition is checked before every
		// frame, so one already true returns at once, and the test fails with "timed out" once t
		// reaches the limit.
		for(float t = 0; !condition(); t += Host.FrameTime)
		{
			Assert.True(t < seconds, "timed out");
			Host.Frame();
		}
	}

	// Holds the bike between the middle and the left lane, clear of the lanes' traffic.
	private static void KeepBetweenLanes()
	{
		Bike.position = new Vector3(2, 0, Bike.position.z);
	}

	private static bool Shown(Component c)
	{
		// Shown needs both an active object and an enabled renderer, because either one alone can
		// hide an element.
		return c.gameObject.activeInHierarchy && c.renderer.enabled;
	}

	[Fact]
	public void BeginnerRunFadesLoadsLaysBlocksNoticesBikeMusicAndFadesIn()
	{
		StartAtMainMenu();
		LoopHandler.enableHowToPlay = 0;
		Tap("buttonStart");
		Host.events.Clear();
		// game.Tap is used instead of Tap, whose 2 s wait would run past the loading screen
		// checked at 0.9 s.
		Assert.True(game.Tap("buttonStage01"));
		game.Wait(0.9f);
		Assert.True(Shown(Scenes.loop.textLoading));
		Assert.InRange(Scenes.loop.bgBlackRenderer.material.color.a, 0.1f, 0.9f);
		WaitFor(() => StageHandler.stageState == StageHandler.WAITING, 3);
		Transform cam = Camera.main.transform;
		// Beginner puts the camera at height 12 with the in-game rotation, within 0.01 degrees.
		Assert.Equal(12f, cam.position.y);
		Assert.True((StageHandler.CAM_INGAME_ROT_01 - cam.eulerAngles).magnitude < 0.01f);
		Assert.Equal("CoinSprite", Scenes.loop.eCoinInGameRenderer.material.mainTexture.name);
		Component[] blocks = Stage.GetComponentsInChildren(typeof(BlockInfo), true);
		// Eight blocks are built, and only those named Block01Forest start active.
		Assert.Equal(8, blocks.Length);
		foreach(Component block in blocks)
			Assert.Equal(block.name.StartsWith("Block01Forest"), block.gameObject.activeSelf);
		game.Wait(0.5f);
		Assert.Contains("sound master_stoke_60_loop", Host.events);
		Assert.Contains("Ready?", game.Status());
		Assert.Same(Stage.transform, Bike.parent);
		WaitFor(() => StageHandler.stageState == StageHandler.UPDATING, 5);
		Assert.False(Scenes.loop.bgBlackRenderer.enabled);
		Assert.False(Shown(Scenes.loop.textLoading));
		Assert.True(GameObject.Find("Music").GetComponent<AudioSource>().isPlaying);
	}

	[Fact]
	public void AdvancedRunPlacesTheLowCameraAndTakesItsOwnTable()
	{
		StartAtMainMenu();
		LoopHandler.enableHowToPlay = 0;
		LoopHandler.stage02UnlockState = 1;
		Tap("buttonStart");
		Tap("buttonStage02");
		WaitFor(() => StageHandler.stageState == StageHandler.UPDATING, 10);
		Assert.Equal(StageHandler.STAGE_ADVANCED_MODE, StageHandler.stageMode);
		// Advanced lowers the camera to height 8, where Beginner uses 12, and loads its own
		// generator and level values.
		Assert.Equal(8f, Camera.main.transform.position.y);
		Assert.Equal(105f, ElementsGenerator.DEFAULT_ELEMENTS_POS_FACTOR);
		Assert.InRange(StageHandler.currentEnv, 0, 2);
		Assert.Equal(90, LevelsConfigurator.BIKER_RIVAL_PROB);
		Assert.Equal(3, LevelsConfigurator.COP_LEVEL);
	}

	[Fact]
	public void HoldSpeedsUpReleaseSlowsSteerMovesScoreGrowsLevelsRiseToTraffic()
	{
		StartRun();
		KeepBetweenLanes();
		Host.holding = true;
		game.Wait(2f);
		// Two seconds of holding reaches top speed, and two seconds after release the speed is
		// down to the minimum.
		Assert.Equal(PlayerHandler.Z_MAX_SPEED, PlayerHandler.currentSpeed);
		Host.holding = false;
		game.Wait(2f);
		Assert.Equal(PlayerHandler.Z_MIN_SPEED, PlayerHandler.currentSpeed);
		Host.horizontal = 0.5f;
		game.Wait(0.1f);
		// Input 0.5 for 0.1 s moves the bike 1.2 toward −x, from 2 to 0.8, and turns it to a
		// heading of 195 degrees.
		Assert.Equal(2 - 0.2f * 6, Bike.position.x, 3);
		Assert.Equal(195f, Bike.localEulerAngles.y, 3);
		Host.horizontal = 0;
		float z = Bike.position.z, score = ScoreHandler.currentScore;
		game.Wait(1f);
		// Score grows by about one point per 5 units travelled, within 1.
		Assert.InRange(ScoreHandler.currentScore - score, (z - Bike.position.z) / 5 - 1, (z - Bike.position.z) / 5 + 1);

		// level 2 after 20 s: the tunnel, a 300 bonus and its notice
		Set(Stage, "levelUpTimer", 19.9f);
		score = ScoreHandler.currentScore;
		game.Wait(0.2f);
		Assert.Equal(2, StageHandler.currentLevel);
		Assert.Equal(StageHandler.TUNNEL_ENV, StageHandler.currentEnv);
		Assert.InRange(ScoreHandler.currentScore - score, 300, 305);
		Assert.Contains("Level Up!", game.Status());
		// Level 3 brings the mountain environment and its left-lane probability of 85.
		Set(Stage, "levelUpTimer", 9.9f);
		game.Wait(0.2f);
		Assert.Equal(StageHandler.MOUNTAIN_ENV, StageHandler.currentEnv);
		Assert.Equal(85, LevelsConfigurator.LANE_LEFT_PROB);
		Set(Stage, "levelUpTimer", 19.9f);
		game.Wait(0.2f);
		Set(Stage, "levelUpTimer", 9.9f);
		game.Wait(0.5f);
		// Levels 4 and 5 follow the same way, and level 5 switches to the city with traffic mode
		// and its notice.
		Assert.Equal(5, StageHandler.currentLevel);
		Assert.Equal(StageHandler.CITY_ENV, StageHandler.currentEnv);
		Assert.True(StageHandler.trafficMode);
		Assert.Equal(100, LevelsConfigurator.DIST_EMPTY_LANE);
		Assert.Contains("Traffic  ahead !!", game.Status());
	}

	private static T Free<T>(string pool) where T : Component
	{
		// Returns the first element whose private isFree is true, or null when the whole pool is
		// in use.
		foreach(T element in Get<T[]>(Generator, pool))
			if(Get<bool>(element, "isFree"))
				return element;
		return null;
	}

	/// <summary>
	/// Returns the first basic car taken out of its pool, or null when none is out.
	/// </summary>
	private static EnemyHandler CarOut()
	{
		foreach(EnemyHandler car in Get<EnemyHandler[]>(Generator, "vehicleBasicCarList"))
			if(!car.isFree)
				return car;
		return null;
	}

	[Fact]
	public void VehiclesComeAliveDriveAndGoRivalThenCopWithTheirNotices()
	{
		StartRun();
		KeepBetweenLanes();
		Host.holding = true;
		EnemyHandler car = null;
		WaitFor(() => (car = CarOut()) != null, 10);
		Transform cam = Camera.main.transform;
		// A new car appears 78 to 82 units ahead of the camera, in one of the lanes at x −4, 0 or
		// 4, and starts in state NONE.
		Assert.InRange(cam.position.z - car.transform.position.z, 78, 82);
		Assert.Contains(car.transform.position.x, new[] { -4f, 0f, 4f });
		Assert.Equal(EnemyHandler.NONE, car.state);
		WaitFor(() => car.state == EnemyHandler.LIVE, 3);
		float z = car.transform.position.z;
		game.Wait(0.2f);
		Assert.True(car.transform.position.z < z);
		// Once it has passed, the car goes back to its pool, and its object is deactivated.
		WaitFor(() => car.isFree, 10);
		Assert.False(car.gameObject.activeSelf);
		// A rival appears within 20 s of holding at speed, and its notice follows half a second
		// later.
		WaitFor(() => ElementsGenerator.currentBiker == ElementsGenerator.BIKER_RIVAL, 20);
		game.Wait(0.5f);
		Assert.Contains("Rival  ahead !!", game.Status());
		Host.holding = false;
		// After release a cop appears only once the average speed is at or below the threshold,
		// and its avoid button shows.
		WaitFor(() => ElementsGenerator.currentBiker == ElementsGenerator.BIKER_COP, 60);
		Assert.True(PlayerHandler.averageSpeed <= PlayerHandler.Z_THRESHOLD_SPEED);
		game.Wait(0.5f);
		Assert.Contains("Cop  ahead !!", game.Status());
		Assert.True(Shown(Scenes.loop.buttonAvoidCopInGameRenderer));
	}

	// The zone ahead of a rival takes in a car steering into its lane and lets it go when the car
	// leaves; the car's lane zones are children of the car.
	[Fact]
	public void SteeringCarLeavingTheZoneAheadOfARivalIsTakenOffItsList()
	{
		StartRun();
		BikersHandler rival = Free<BikersHandler>("bikerRivalList");
		rival.InitElement(Ahead(60));
		EnemyHandler car = Free<EnemyHandler>("vehicleVanList");
		// The van starts 4 units to the rival's +x side and 10 units further ahead, steering
		// toward the rival's x.
		car.InitElement(rival.transform.position + new Vector3(4, 0, -10));
		car.arrowState = EnemyHandler.STEER_RIGHT;
		car.xToReach = rival.transform.position.x;
		game.Wait(0.1f);
		Assert.Equal(1, rival.boundingUp.aheadVehicleList.length);
		Assert.Same(car, rival.boundingUp.aheadVehicleList[0]);
		// Moving the van 40 units further ahead takes it out of the zone, and the list empties.
		car.transform.position += new Vector3(0, 0, -40);
		game.Wait(0.1f);
		Assert.Equal(0, rival.boundingUp.aheadVehicleList.length);
	}

	[Fact]
	public void KickingARivalKnocksHimDownScoresAndShowsTheNotice()
	{
		StartRun();
		KeepBetweenLanes();
		Host.holding = true;
		game.Wait(2f);
		BikersHandler rival = Free<BikersHandler>("bikerRivalList");
		// The rival is placed 5 units ahead after 2 s at top speed, so the bike reaches him within
		// 3 s.
		rival.InitElement(Ahead(5));
		float score = ScoreHandler.currentScore;
		WaitFor(() => rival.state == BikersHandler.DEAD, 3);
		Assert.Contains("sound player_kick", Host.events);
		Assert.Contains("sound rival_kicked", Host.events);
		// A kick scores 500, plus up to 2 points for the distance driven meanwhile.
		Assert.InRange(ScoreHandler.currentScore - score, 500, 502);
		Assert.Equal(1, ScoreHandler.enemiesKickedCount);
		Assert.False(rival.bikerTransform.gameObject.activeSelf);
		Assert.NotNull(GameObject.Find("BikerRivalRagdoll(Clone)"));
		game.Wait(0.5f);
		Assert.Contains("Rival Kicked!", game.Status());
	}

	[Fact]
	public void CoinStarAndMagnetPickedUpOnThePath()
	{
		StartRun();
		KeepBetweenLanes();
		int coins = ScoreHandler.coinsCollectedCount;
		BonusHandler coin = Free<BonusHandler>("bonusCoinList");
		coin.InitElement(Ahead(10) + Vector3.up);
		WaitFor(() => coin.isFree, 3);
		Assert.Equal(coins + 1, ScoreHandler.coinsCollectedCount);
		Assert.Contains("sound bonus_coin", Host.events);
		Assert.True(Shown(Scenes.loop.textCoinsCount));
		BonusHandler star = Free<BonusHandler>("bonusStarList");
		star.InitElement(Ahead(15) + Vector3.up);
		WaitFor(() => star.isFree, 3);
		// A star is worth 50 coins, so the total reaches coins + 51 with the earlier coin.
		Assert.Equal(coins + 51, ScoreHandler.coinsCollectedCount);
		Assert.Equal(1, ScoreHandler.starsPickedCount);
		BonusHandler magnet = Free<BonusHandler>("bonusMagnetList");
		magnet.InitElement(Ahead(15) + Vector3.up);
		WaitFor(() => PlayerHandler.enableMagnet, 3);
		float start = Time.time;
		game.Wait(0.1f);
		Assert.True(Player.magnetGO1.activeSelf);
		coin = Free<BonusHandler>("bonusCoinList");
		// With the magnet on, a coin placed 4 units to the side is pulled to within 2 units of the
		// bike before pickup.
		coin.InitElement(Ahead(20, 4) + Vector3.up);
		WaitFor(() => coin.isFree, 3);
		Assert.True(Mathf.Abs(coin.transform.position.x - Bike.position.x) < 2);
		WaitFor(() => !PlayerHandler.enableMagnet, 10);
		// The magnet lasts 6 s from activation, with 0.1 s allowed either way.
		Assert.InRange(Time.time - start, 5.9f, 6.1f);
	}

	[Fact]
	public void InvincibilityLastsItsLevelsTimeAndThrowsTheVehicleTouched()
	{
		StartRun();
		KeepBetweenLanes();
		// This makes the in-game invincibility button tappable.
		LoopHandler.needInvincibilityButton = true;
		game.Wait(0.1f);
		Assert.True(game.Tap("buttonInvincibilityInGame"));
		Assert.True(PlayerHandler.enableInvincibility);
		float start = Time.time;
		EnemyHandler car = Free<EnemyHandler>("vehicleVanList");
		car.InitElement(Ahead(12));
		// While invincible, touching a van throws it (state DEAD) and the bike stays LIVE. The
		// effect ends 2 s after the tap.
		WaitFor(() => car.state == EnemyHandler.DEAD, 3);
		Assert.Contains("sound vehicle_hit", Host.events);
		Assert.Equal(PlayerHandler.LIVE, Player.state);
		WaitFor(() => !PlayerHandler.enableInvincibility, 3);
		Assert.InRange(Time.time - start, 1.9f, 2.1f);
	}

	[Fact]
	public void LifeUpContinuesAfterACrashWithANewInvincibleBike()
	{
		StartRun();
		Assert.True(Shown(Scenes.loop.buttonLifeUpInGameRenderer));
		Assert.True(game.Tap("buttonLifeUpInGame"));
		// Using one of the default 3 lives leaves 2, in memory and in the prefs.
		Assert.Equal(2, LoopHandler.lifeCount);
		Assert.Equal(2, PlayerPrefs.GetInt("lifeCount"));
		PlayerHandler first = Player;
		EnemyHandler car = Free<EnemyHandler>("vehicleVanList");
		car.InitElement(Ahead(6));
		WaitFor(() => PlayerHandler.causeOfDeath == PlayerHandler.VEHICLE, 3);
		// A crash with the life used creates a new PlayerHandler and clears causeOfDeath, and the
		// new bike starts invincible with the run still going.
		WaitFor(() => Player != first && PlayerHandler.causeOfDeath == PlayerHandler.NONE, 10);
		game.Wait(0.1f);
		Assert.True(Player.invincibilityGO.activeSelf);
		Assert.Equal(LoopHandler.PLAY_STATE, LoopHandler.loopMainState);
		Assert.False(LoopHandler.needGameOverState);
	}

	[Fact]
	public void AvoidCopSendsTheCopAwayAndSpendsOne()
	{
		StartRun();
		PlayerHandler.needCop = true;
		// needCop and a cop position one generation distance from the camera make the cop appear
		// within a second.
		ElementsGenerator.lastCopZPos = Camera.main.transform.position.z + ElementsGenerator.DEFAULT_BIKER_COP_GEN_DIST;
		WaitFor(() => ElementsGenerator.currentBiker == ElementsGenerator.BIKER_COP, 1);
		game.Wait(0.1f);
		Assert.True(game.Tap("buttonAvoidCopInGame"));
		// The default 4 avoid-cops drop to 3, and the button hides. The first cop in the pool then
		// switches to ESCAPE.
		Assert.Equal(3, LoopHandler.avoidCopCount);
		Assert.Equal(3, PlayerPrefs.GetInt("avoidCopCount"));
		Assert.False(Scenes.loop.buttonAvoidCopInGameRenderer.gameObject.activeSelf);
		game.Wait(0.1f);
		Assert.Equal(BikersHandler.ESCAPE, Get<BikersHandler[]>(Generator, "bikerCopList")[0].subState);
	}

	// Each way a run ends: past the road edge, 3 s in a warning zone, into a vehicle, caught by a
	// cop; the game-over screen follows once the camera stops.
	[Theory]
	[InlineData("edge")]
	[InlineData("warning")]
	[InlineData("vehicle")]
	[InlineData("cop")]
	public void CrashEndsTheRunOnceTheCameraStops(string cause)
	{
		StartRun();
		KeepBetweenLanes();
		// x grows toward the bike's left, so a full −1 steer leaves the road at BORDER_LEFT. The
		// "steer 1" command in the game-over test ends at BORDER_RIGHT.
		int expected = PlayerHandler.BORDER_LEFT;
		if(cause == "edge")
			Host.horizontal = -1;
		else if(cause == "warning")
		{
			// x 5 is inside the warning zone. After 2.8 s the bike is still alive, and the crash
			// comes by the 3 s mark.
			Bike.position = new Vector3(5, 0, Bike.position.z);
			game.Wait(0.5f);
			Assert.True(Shown(Scenes.loop.textWarningScript));
			game.Wait(2.3f);
			Assert.Equal(PlayerHandler.NONE, PlayerHandler.causeOfDeath);
		}
		else if(cause == "vehicle")
		{
			Free<EnemyHandler>("vehicleVanList").InitElement(Ahead(6));
			expected = PlayerHandler.VEHICLE;
		}
		else
		{
			Get<BikersHandler[]>(Generator, "bikerCopList")[0].InitElement(Ahead(3));
			expected = PlayerHandler.COP;
		}
		WaitFor(() => PlayerHandler.causeOfDeath != PlayerHandler.NONE, 3);
		Assert.Equal(expected, PlayerHandler.causeOfDeath);
		// Being caught by a cop leaves no player ragdoll and plays no crash sound. Every other
		// cause leaves both.
		Assert.Equal(cause != "cop", GameObject.Find("PlayerRagdoll(Clone)") != null);
		Assert.Equal(cause != "cop", Host.events.Contains("sound player_crash"));
		// 3.5 s after the crash the run is still in PLAY, and game over comes only once cameraAcc
		// has fallen to 0.
		game.Wait(3.5f);
		Assert.Equal(LoopHandler.PLAY_STATE, LoopHandler.loopMainState);
		WaitFor(() => PlayerHandler.cameraAcc <= 0, 1);
		game.Wait(0.1f);
		Assert.Equal(LoopHandler.GAMEOVER_STATE, LoopHandler.loopMainState);
	}

	[Fact]
	public void FirstRunTutorialPausesForEachPanelAndTurnsOffAfterTheLast()
	{
		StartRun(tutorial: true);
		for(int i = 0; i < LoopHandler.HOW_TO_COUNT; i++)
		{
			// Each panel pauses the game with its own panel active, and buttonResume02 closes it.
			WaitFor(() => LoopHandler.currentHowToPlayState == 0, 1);
			Assert.True(LoopHandler.gameInPause);
			Assert.True(Scenes.loop.howToManagerScript.howToTransformList[i].gameObject.activeSelf);
			Tap("buttonResume02");
		}
		Assert.False(LoopHandler.gameInPause);
		// After the last panel the tutorial is switched off, howToOn=0 is saved, and howTo7-show
		// is saved as 2.
		Assert.Equal(0, LoopHandler.enableHowToPlay);
		Assert.Equal(0, PlayerPrefs.GetInt("howToOn"));
		Assert.Equal(2, PlayerPrefs.GetInt("howTo7-show"));
	}

	[Fact]
	public void PauseByButtonEscapeAndAppPauseResumesTheSameRunAndMenuLeaves()
	{
		StartRun();
		KeepBetweenLanes();
		PlayerHandler bike = Player;
		Tap("buttonPause");
		Assert.Equal(LoopHandler.PAUSE_STATE, LoopHandler.loopMainState);
		Assert.True(Shown(Scenes.loop.textPause));
		game.Wait(1.5f);
		// Within 1.5 s of pausing the music stops and the pause voice plays.
		Assert.False(GameObject.Find("Music").GetComponent<AudioSource>().isPlaying);
		Assert.Contains("sound pork_voice_02", Host.events);
		Tap("buttonResume01");
		game.Wait(0.5f);
		Assert.Equal(LoopHandler.PLAY_STATE, LoopHandler.loopMainState);
		Assert.False(LoopHandler.gameInPause);
		Assert.Same(bike, Player);
		// Escape toggles pause both ways, the "pause" command pauses the run too, and the same
		// bike is kept throughout.
		game.Command("escape");
		game.Wait(2f);
		Assert.Equal(LoopHandler.PAUSE_STATE, LoopHandler.loopMainState);
		game.Command("escape");
		game.Wait(1f);
		Assert.Equal(LoopHandler.PLAY_STATE, LoopHandler.loopMainState);
		game.Command("pause");
		game.Wait(2f);
		Assert.Equal(LoopHandler.PAUSE_STATE, LoopHandler.loopMainState);
		Tap("buttonMenu01");
		game.Wait(1f);
		// Menu from pause leaves the stage in NONE and starts the menu music.
		Assert.Equal(LoopHandler.MAIN_STATE, LoopHandler.loopMainState);
		Assert.Equal(StageHandler.NONE, StageHandler.stageState);
		Assert.True(GameObject.Find("Music").GetComponent<AudioSource>().isPlaying);
	}

	[Fact]
	public void GameOverShowsTheStatsSavesTheCoinsPostsTheScoreAndRetryOrMenu()
	{
		StartRun(platform: RuntimePlatform.Android);
		PlayGameServices.SignInForTest("player");
		KeepBetweenLanes();
		Free<BonusHandler>("bonusCoinList").InitElement(Ahead(8) + Vector3.up);
		game.Wait(0.5f);
		Free<EnemyHandler>("vehicleVanList").InitElement(Ahead(6));
		WaitFor(() => LoopHandler.loopMainState == LoopHandler.GAMEOVER_STATE, 10);
		game.Wait(3f);
		Assert.Equal("Rivals Kicked : 0 x 500 pts", Scenes.loop.textStatEnemiesKicked.text);
		Assert.Equal("Coins Collected : 1 coins", Scenes.loop.textStatCoinsCollected.text);
		Assert.Equal("Total Score : " + ScoreHandler.currentScore + " pts", Scenes.loop.textStatTotalScore.text);
		// With no prefs at the start, the one collected coin makes the saved total 1.
		Assert.Equal(1, LoopHandler.availableCoins);
		Assert.Equal(1, PlayerPrefs.GetInt("availableCoins"));
		// Signed in on Android, the final score is submitted under the Beginner leaderboard id.
		Assert.Contains(new System.Collections.Generic.KeyValuePair<string, long>("YOUR_BEGINNER_LEADERBOARD_ID", (long)ScoreHandler.currentScore), PlayGameServices.submittedScores);
		Tap("buttonRetry");
		WaitFor(() => StageHandler.stageState == StageHandler.UPDATING, 10);
		Assert.Equal(LoopHandler.PLAY_STATE, LoopHandler.loopMainState);
		Assert.Equal(PlayerHandler.LIVE, Player.state);
		// Retry starts a new run with a live bike and the coin count reset.
		Assert.Equal(0, ScoreHandler.coinsCollectedCount);
		game.Command("steer 1");
		WaitFor(() => LoopHandler.loopMainState == LoopHandler.GAMEOVER_STATE, 10);
		Assert.Equal(PlayerHandler.BORDER_RIGHT, PlayerHandler.causeOfDeath);
		game.Wait(3f);
		Tap("buttonMenu02");
		WaitFor(() => LoopHandler.loopMainState == LoopHandler.MAIN_STATE, 6);
	}

	[Fact]
	public void RivalRagdollSlidesStopsAndGoesOutOfViewPlayerRagdollSlidesAndStops()
	{
		StartRun();
		KeepBetweenLanes();
		Host.holding = true;
		game.Wait(2f);
		Free<BikersHandler>("bikerRivalList").InitElement(Ahead(5));
		WaitFor(() => GameObject.Find("BikerRivalRagdoll(Clone)") != null, 3);
		Transform ragdoll = GameObject.Find("BikerRivalRagdoll(Clone)").transform;
		float z = ragdoll.position.z;
		game.Wait(0.3f);
		// The rival ragdoll slides toward −z, stops within about 1.3 s, and is destroyed soon
		// after; a destroyed Unity object compares equal to null.
		Assert.True(ragdoll.position.z < z);
		game.Wait(1f);
		z = ragdoll.position.z;
		game.Wait(0.2f);
		Assert.Equal(z, ragdoll.position.z);
		WaitFor(() => ragdoll == null, 3);

		Free<EnemyHandler>("vehicleVanList").InitElement(Ahead(6));
		WaitFor(() => GameObject.Find("PlayerRagdoll(Clone)") != null, 3);
		ragdoll = GameObject.Find("PlayerRagdoll(Clone)").transform;
		z = ragdoll.position.z;
		game.Wait(1f);
		// The player ragdoll slides about its last speed's worth of distance in the first second,
		// within 10%, and is still by 2.6 s.
		Assert.InRange(z - ragdoll.position.z, 0.9f * PlayerHandler.lastSpeed, 1.1f * PlayerHandler.lastSpeed);
		game.Wait(1.6f);
		z = ragdoll.position.z;
		game.Wait(0.2f);
		Assert.Equal(z, ragdoll.position.z);
	}

	// Blocks: the front one moves one length past the last once it has been seen and left the
	// view; roadside scenery stops drawing once passed.
	[Fact]
	public void BlocksAreRecycledAsTheyLeaveTheViewAndPassedSceneryStopsDrawing()
	{
		StartRun();
		KeepBetweenLanes();
		BlockInfo first = (BlockInfo)Get<System.Collections.ArrayList>(Stage, "forestBlocksList")[0];
		ObjectInfo scenery = first.GetComponentInChildren(typeof(ObjectInfo)) as ObjectInfo;
		// cursor is where the next block would be placed, and z is the first block's position
		// before recycling.
		float cursor = Get<float>(Stage, "currentBlockZPos"), z = first.transform.position.z;
		Assert.True(Camera.main.transform.position.z > z - StageHandler.DEFAULT_BLOCK_LENGTH);
		WaitFor(() => first.transform.position.z != z, 5);
		Assert.False(first.blockRenderer.isVisible);
		// The recycled block lands one block length beyond the cursor, now invisible, and becomes
		// element 1 of the list.
		Assert.Equal(cursor - StageHandler.DEFAULT_BLOCK_LENGTH, first.transform.position.z);
		Assert.Same(first, Get<System.Collections.ArrayList>(Stage, "forestBlocksList")[1]);
		// Its scenery has been seen once, and its renderer is now disabled.
		Assert.True(scenery.hasBeenVisible);
		Assert.False(scenery.blockRenderer.enabled);
	}

	[Fact]
	public void MountainLakeRipples()
	{
		StartRun();
		KeepBetweenLanes();
		// Two level-ups reach the mountain environment.
		Set(Stage, "levelUpTimer", 19.9f);
		game.Wait(0.2f);
		Set(Stage, "levelUpTimer", 9.9f);
		game.Wait(0.2f);
		Assert.Equal(StageHandler.MOUNTAIN_ENV, StageHandler.currentEnv);
		SinusCurveModifier lake = null;
		// The last active mountain block's SinusCurveModifier is the one checked.
		foreach(BlockInfo block in Get<System.Collections.ArrayList>(Stage, "mountainBlocksList"))
			if(block.gameObject.activeSelf)
				lake = block.GetComponentInChildren(typeof(SinusCurveModifier)) as SinusCurveModifier;
		// sharedMesh keeps the rest shape, while meshFilter.mesh is the copy being animated.
		Vector3[] flat = lake.meshFilter.sharedMesh.vertices;
		Vector3 before = lake.meshFilter.mesh.vertices[5];
		game.Wait(0.5f);
		Vector3 after = lake.meshFilter.mesh.vertices[5];
		// The ripple moves vertex 5 only in z, and keeps it within 2 units of its rest z.
		Assert.Equal(flat[5].x, after.x);
		Assert.NotEqual(before.z, after.z);
		Assert.InRange(after.z - flat[5].z, -2f, 2f);
	}
}
