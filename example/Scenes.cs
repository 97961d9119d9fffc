// The game's two scenes as the Unity player would load them, built in code (no scene file; the
// art is blank). Scene 0: the loading screen. Scene 1: the main script first (the others read
// the screen figures its Awake computes), the camera with the whole user interface in front of
// it, the audio, the stage and the prefabs, with the layers, tags, colliders and child objects
// that the scripts look up.
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Builds scene objects when Build is called with a level index: level 0 resets the shared lists
/// and makes the loading scene, level 1 makes the game scene and wires every object it creates into
/// the fields of the scripts that use it. Placement goes through Node, which cancels the parent's
/// scale so positions and sizes are given in world units; Quad, Text, Button, Notice and the prefab
/// builders all sit on top of it. Prefab roots are collected in one list during BuildGame and
/// handed to Host.Asset only at its end. The loop and texts fields are read by the host: Tap looks
/// buttons up on loop, and Status reads texts.
/// </summary>
public static class Scenes
{
	// The user interface hangs in front of the camera: at this depth the view (60 degrees high)
	// is 0.58 high and, on a 3:2 screen, 0.87 wide; a screen slid to x = 1 is out of it.
	private const float UI_DEPTH = 0.5f;

	// Size of the blank quad mesh; a UI object's scale makes its size (a button of scale 4 is
	// 0.08 across, as its box collider).
	private const float QUAD = 0.02f;

	// Scene 1's main script, and every text mesh built, for the host's status.
	public static LoopHandler loop;
	/// <summary>
	/// Filled by Text and emptied only when scene 0 is built, so after scene 1 it also holds the
	/// loading scene's texts; the host's status skips entries that are null, hidden, or empty.
	/// </summary>
	public static readonly List<TextMesh> texts = new List<TextMesh>();

	/// <summary>
	/// Called with the index of the scene being loaded; any index other than 0 and 1 builds
	/// nothing.
	/// </summary>
	public static void Build(int level)
	{
		if(level == 0)
		{
			// Scene 0 starts a new run through both scenes, so anything left from an earlier scene
			// 1 is dropped here, before the loading texts are added.
			texts.Clear();
			// With loop null, the host's tap finds no button until scene 1 sets it again.
			loop = null;
			BuildLoading();
		}
		else if(level == 1)
			BuildGame();
	}

	private static void BuildLoading()
	{
		MakeCamera("Camera");
		// Root objects: the loading text is kept through the change of scene, the timer is not.
		TextMesh loading = Text("Loading", null, 0, 0, "Loading...", true);
		TextMesh timer = Text("Timer", null, 0, -0.1f, "Please wait", false);
		// Node gives root objects no position, so both are placed here at the UI depth, 0.1 apart
		// vertically.
		loading.transform.position = new Vector3(0, 0, UI_DEPTH);
		timer.transform.position = new Vector3(0, -0.1f, UI_DEPTH);
		// The loader sits on the loading text's own object, so it is kept along with that text
		// when the scene changes.
		GameLoader loader = loading.gameObject.AddComponent<GameLoader>();
		loader.loadingTextMesh = loading;
		loader.timerTextMesh = timer;
	}

	private static void BuildGame()
	{
		GameObject main = new GameObject("GameLoop");
		// l and loop are the same script; the rest of this method fills its fields.
		LoopHandler l = loop = main.AddComponent<LoopHandler>();

		Transform cam = MakeCamera("Camera").transform;
		// The camera starts at the stage's menu position and angle; the UI node below is 0.5 along
		// the camera's forward axis, so the whole interface moves with the camera.
		cam.position = StageHandler.CAM_MENU_POS;
		cam.eulerAngles = StageHandler.CAM_MENU_ROT;
		Transform ui = Node("UI", cam, 0, 0, true).transform;
		ui.localPosition = new Vector3(0, 0, UI_DEPTH);

		// splash, background, loading
		l.eCBGLogoRenderer = Quad("eCBGLogo", ui, 0, 0.05f, 8, false);
		l.eCBGLogoRenderer.gameObject.AddComponent<LogoEffectHandler>();
		l.eCBGNameRenderer = Quad("eCBGName", ui, 0, -0.12f, 8, false);
		// bgBlack at 60 is 1.2 across, wider than the 0.87 by 0.58 view, so it covers all of it;
		// bgStatic at 23 is 0.46 across.
		l.bgBlackRenderer = Quad("bgBlack", ui, 0, 0, 60, false);
		// The black cover sits 0.05 nearer the camera than the screens, and the static backdrop
		// 0.05 farther away.
		l.bgBlackRenderer.transform.localPosition = new Vector3(0, 0, -0.05f);
		l.bgStaticRenderer = Quad("bgStatic", ui, 0, 0, 23, false);
		l.bgStaticRenderer.transform.localPosition = new Vector3(0, 0, 0.05f);
		l.textLoading = Text("textLoading", ui, 0, 0, "Loading...", false);

		// main menu
		Transform screen = SlidingScreen(ui, "MainScreen", out l.mainScreenTransitionScript);
		l.eGameTitleRenderer = Quad("eGameTitle", screen, 0, 0.12f, 14, false);
		// The smoke node is a child of the title, so Node cancels the title's scale of 14 and the
		// effect keeps world scale 1.
		GameObject smoke = Node("gameTitleParticleFX", l.eGameTitleRenderer.transform, 0, 0, true);
		smoke.AddComponent<MeshRenderer>();
		l.gameTitleParticleFX = smoke.AddComponent<ParticleSystem>();
		// Only the start button has its own place and shape: a scale of 10 by 2.5 gives a box 0.2
		// wide and 0.05 high. The other buttons on this screen sit at its centre and are 0.08
		// across.
		l.buttonStartRenderer = Button("buttonStart", screen, 0, -0.04f, new Vector3(10, 2.5f, 2.5f));
		l.buttonMoreGamesRenderer = Button("buttonMoreGames", screen, 0, 0, 4);
		l.buttonSocialGamingRenderer = Button("buttonSocialGaming", screen, 0, 0, 4);
		l.buttonCreditsRenderer = Button("buttonCredits", screen, 0, 0, 4);
		l.buttonQuitRenderer = Button("buttonQuit", screen, 0, 0, 4);
		// One coin mark for each slot of the script's array, whatever its length, named from
		// eCoins1 upward.
		for(int i = 0; i < l.eCoinsRendererList.Length; i++)
			l.eCoinsRendererList[i] = Quad("eCoins" + (i + 1), screen, 0, 0, 1, false);

		// settings (the code's credits screen)
		screen = SlidingScreen(ui, "SettingsScreen", out l.creditsScreenTransitionScript);
		l.buttonClearDataRenderer = Button("buttonClearData", screen, 0, 0, 4);
		l.buttonHowToOnRenderer = Button("buttonHowToOn", screen, 0, 0, 4);
		l.buttonMusicOnRenderer = Button("buttonMusicOn", screen, 0, 0, 4);
		l.buttonSoundOnRenderer = Button("buttonSoundOn", screen, 0, 0, 4);
		// Each off image is a child of its on button, so it moves and hides with it. Node sets its
		// local scale to 1/4 under the button's 4, and its own scale of 4 brings it back to 1, the
		// same size as the button.
		l.buttonHowToOffRenderer = Quad("buttonHowToOff", l.buttonHowToOnRenderer.transform, 0, 0, 4, false);
		l.buttonMusicOffRenderer = Quad("buttonMusicOff", l.buttonMusicOnRenderer.transform, 0, 0, 4, false);
		l.buttonSoundOffRenderer = Quad("buttonSoundOff", l.buttonSoundOnRenderer.transform, 0, 0, 4, false);
		l.buttonBack01Renderer = Button("buttonBack01", screen, 0, 0, 4);
		l.textGameVersion = Text("textGameVersion", screen, 0, 0, "v1.0", false);
		// The thank-you lines step down 0.04 apiece, from 0.23 to 0.11.
		l.textSpecialThanks = Text("textSpecialThanks", screen, 0, 0.23f, "Special Thanks", false);
		l.textThankYou_1 = Text("textThankYou_1", screen, 0, 0.19f, "to our players", false);
		l.textThankYou_2 = Text("textThankYou_2", screen, 0, 0.15f, "our testers", false);
		l.textThankYou_3 = Text("textThankYou_3", screen, 0, 0.11f, "and our families!", false);

		// stage select
		screen = SlidingScreen(ui, "StageScreen", out l.stagesScreenTransitionScript);
		// One shape for the four wide buttons: 0.28 by 0.07. They are stacked 0.07 apart, from
		// 0.12 down to -0.09, so their edges touch.
		Vector3 wide = new Vector3(14, 3.5f, 3.5f);
		l.buttonStage01Renderer = Button("buttonStage01", screen, 0, 0.12f, wide);
		l.buttonStage02Renderer = Button("buttonStage02", screen, 0, 0.05f, wide);
		l.buttonShopRenderer = Button("buttonShop", screen, 0, -0.02f, wide);
		l.buttonFreeCoinsRenderer = Button("buttonFreeCoins", screen, 0, -0.09f, wide);
		l.buttonRemoveAdsRenderer = Button("buttonRemoveAds", screen, 0, 0, 7);
		l.buttonBack02Renderer = Button("buttonBack02", screen, 0, 0, 4);
		// The coin mark and its count sit side by side at the top of the screen, 0.05 apart; both
		// shop screens repeat the same pair.
		l.eCoin01Renderer = Quad("eCoin01", screen, -0.03f, 0.22f, 2, false);
		l.textCoinsAvailable01 = Text("textCoinsAvailable01", screen, 0.02f, 0.22f, "0", false);

		// shop: items, each with its icon, level marks, cost or count
		screen = SlidingScreen(ui, "ShopItemsScreen", out l.shopItemsScreenTransitionScript);
		// Holds the script's own four level arrays, so writing levels[i][j] fills them; each array
		// must hold at least five entries.
		MeshRenderer[][] levels = { l.eItem01LevelsRendererList, l.eItem02LevelsRendererList, l.eItem03LevelsRendererList, l.eItem04LevelsRendererList };
		TextMesh[] labels = new TextMesh[6];
		MeshRenderer[] items = new MeshRenderer[6];
		for(int i = 0; i < 6; i++)
		{
			// Two rows of three, 0.12 apart, each button 0.1 across: i = 4 gives x = -0.12 + 0.12
			// * 1 = 0 and y = -0.04, the middle of the lower row.
			MeshRenderer item = items[i] = Button("buttonItemPurchase0" + (i + 1), screen, -0.12f + 0.12f * (i % 3), i < 3 ? 0.12f : -0.04f, 5);
			// Through Node, children of the button use unscaled units. The icon sits 0.01 above
			// the button's centre; the label sits 0.065 below it, just past the button's 0.05
			// half-height.
			l.eItemsRendererList[i] = Quad("eItem0" + (i + 1), item.transform, 0, 0.01f, 3, true);
			labels[i] = Text("textItem0" + (i + 1), item.transform, 0, -0.065f, "", true);
			// The i < 4 test ends the loop at once for items 5 and 6, so only items 1 to 4 get
			// marks. The five marks run from x = -0.04 to 0.04 in steps of 0.02.
			for(int j = 0; i < 4 && j < 5; j++)
				levels[i][j] = Quad("eItem0" + (i + 1) + "Level0" + (j + 1), item.transform, -0.04f + 0.02f * j, -0.04f, 0.5f, true);
		}
		l.buttonItemPurchase01Renderer = items[0];
		l.buttonItemPurchase02Renderer = items[1];
		l.buttonItemPurchase03Renderer = items[2];
		l.buttonItemPurchase04Renderer = items[3];
		l.buttonItemPurchase05Renderer = items[4];
		l.buttonItemPurchase06Renderer = items[5];
		l.textItem01Cost = labels[0];
		l.textItem02Cost = labels[1];
		l.textItem03Cost = labels[2];
		l.textItem04Cost = labels[3];
		// Labels 5 and 6 take the life-up and avoid-cop counts instead of costs.
		l.textShopLifeUpCount = labels[4];
		l.textShopAvoidCopCount = labels[5];
		l.buttonBuyCoinsRenderer = Button("buttonBuyCoins", screen, 0, 0, 7);
		l.buttonBack03Renderer = Button("buttonBack03", screen, 0, 0, 4);
		l.eCoin02Renderer = Quad("eCoin02", screen, -0.03f, 0.22f, 2, false);
		l.textCoinsAvailable02 = Text("textCoinsAvailable02", screen, 0.02f, 0.22f, "0", false);

		// shop: coin packs
		screen = SlidingScreen(ui, "ShopCoinsScreen", out l.shopCoinsScreenTransitionScript);
		// Three packs on the top row and two below, between them; each is 0.1 across.
		l.buttonCoinsPurchase01Renderer = Button("buttonCoinsPurchase01", screen, -0.12f, 0.1f, 5);
		l.buttonCoinsPurchase02Renderer = Button("buttonCoinsPurchase02", screen, 0, 0.1f, 5);
		l.buttonCoinsPurchase03Renderer = Button("buttonCoinsPurchase03", screen, 0.12f, 0.1f, 5);
		l.buttonCoinsPurchase04Renderer = Button("buttonCoinsPurchase04", screen, -0.06f, -0.04f, 5);
		l.buttonCoinsPurchase05Renderer = Button("buttonCoinsPurchase05", screen, 0.06f, -0.04f, 5);
		l.buttonBack04Renderer = Button("buttonBack04", screen, 0, 0, 4);
		l.eCoin03Renderer = Quad("eCoin03", screen, -0.03f, 0.22f, 2, false);
		l.textCoinsAvailable03 = Text("textCoinsAvailable03", screen, 0.02f, 0.22f, "0", false);

		// in play
		l.buttonPauseRenderer = Button("buttonPause", ui, 0, 0, 3);
		l.buttonResume02Renderer = Button("buttonResume02", ui, 0, 0, 4);
		// The three power-up buttons share one size, 0.08 across, and sit at the UI centre.
		l.buttonLifeUpInGameRenderer = BounceButton("buttonLifeUpInGame", ui);
		l.buttonInvincibilityInGameRenderer = BounceButton("buttonInvincibilityInGame", ui);
		l.buttonAvoidCopInGameRenderer = BounceButton("buttonAvoidCopInGame", ui);
		l.textPlayScore = Text("textPlayScore", ui, 0, 0, "0", false);
		l.eCoinInGameRenderer = Quad("eCoinInGame", ui, 0, 0, 1.5f, false);
		// The score script below holds this count text and the coin mark above as well.
		l.textCoinsCount = Text("textCoinsCount", ui, 0, 0, "000", false);
		// Each type 1 notice starts with its renderer off and leaves again after showing.
		l.textKickMsg = Notice("textKickMsg", ui, "Rival Kicked!", 1);
		l.textKickScore = Notice("textKickScore", ui, "+500", 1);
		l.textPlaytimeMsg = Notice("textPlaytimeMsg", ui, "Level Up!", 1);
		l.textPlaytimeScore = Notice("textPlaytimeScore", ui, "Bonus Playtime", 1);
		l.textLifeUpMsg = Text("textLifeUpMsg", ui, 0, 0, "Extra Life?", false);
		l.textLifeUpCount = Text("textLifeUpCount", ui, 0, 0, "", false);
		l.textInvincibilityCount = Text("textInvincibilityCount", ui, 0, 0, "Tap!", false);
		l.textAvoidCopCount = Text("textAvoidCopCount", ui, 0, 0, "", false);
		// The warning text is reached only through its bounce script; the main script's field
		// holds the effect, not the text.
		TextMesh warning = Text("textWarning", ui, 0, 0, "Warning!", false);
		l.textWarningScript = warning.gameObject.AddComponent<BounceEffect>();
		// The combo text is held only by the score script; it sits 0.18 above the centre.
		TextMesh combo = Text("textCombo", ui, 0, 0.18f, "x0", false);
		// Both two-line notices go to the stage script below. The second starts with empty lines,
		// which the status leaves out as long as they stay empty.
		Simple2TextHandler startText = TwoLineNotice("startGameText", ui, "Ready?", "Go!");
		Simple2TextHandler messageText = TwoLineNotice("inGameMsgText", ui, "", "");

		// pause and game over
		screen = SlidingScreen(ui, "PauseScreen", out l.pauseScreenTransitionScript);
		l.buttonMenu01Renderer = Button("buttonMenu01", screen, 0, 0, 5);
		l.buttonResume01Renderer = Button("buttonResume01", screen, 0, 0, 5);
		l.textPause = Notice("textPause", screen, "Pause", 0);
		// Notice places text at the centre, so the pause title is raised 0.1 afterwards; the
		// game-over title below is raised 0.22 the same way.
		l.textPause.transform.localPosition = new Vector3(0, 0.1f, 0);
		screen = SlidingScreen(ui, "GameOverScreen", out l.gameoverScreenTransitionScript);
		// The frame is 0.4 across.
		l.eFrame01Renderer = Quad("eFrame01", screen, 0, 0.05f, 20, false);
		l.buttonMenu02Renderer = Button("buttonMenu02", screen, 0, 0, 5);
		l.buttonRetryRenderer = Button("buttonRetry", screen, 0, 0, 5);
		l.textGameOver = Notice("textGameOver", screen, "Game Over", 0);
		l.textGameOver.transform.localPosition = new Vector3(0, 0.22f, 0);
		// The stats start empty, so the status shows none of them until the game writes them.
		l.textStatBonusPlaytime = Text("textStatBonusPlaytime", screen, 0, 0, "", false);
		l.textStatEnemiesKicked = Text("textStatEnemiesKicked", screen, 0, 0, "", false);
		l.textStatStarsPicked = Text("textStatStarsPicked", screen, 0, 0, "", false);
		l.textStatCoinsCollected = Text("textStatCoinsCollected", screen, 0, 0, "", false);
		l.textStatTotalScore = Text("textStatTotalScore", screen, 0, 0, "", false);

		// tutorial panels, one shown at a time
		HowToPlayManager howTo = l.howToManagerScript = Node("HowToPlay", ui, 0, 0, true).AddComponent<HowToPlayManager>();
		// Both lists are sized by the script's own count, and each panel fills one entry in each.
		howTo.howToTransformList = new Transform[LoopHandler.HOW_TO_COUNT];
		howTo.bgRendererList = new MeshRenderer[LoopHandler.HOW_TO_COUNT];
		// There are seven element slots. With more than seven panels, the later panels get no
		// element; with fewer, the unused fields stay null.
		MeshRenderer[] elements = new MeshRenderer[7];
		for(int i = 0; i < LoopHandler.HOW_TO_COUNT; i++)
		{
			// Each panel node starts inactive, so its background and caption, though built active,
			// stay hidden until the panel is turned on.
			Transform panel = howTo.howToTransformList[i] = Node("howTo0" + (i + 1), howTo.transform, 0, 0, false).transform;
			howTo.bgRendererList[i] = Quad("bg", panel, 0, 0, 20, true);
			// Captions number the panels from 1: with four panels, the third reads "How to play
			// (3/4)".
			Text("text", panel, 0, 0.1f, "How to play (" + (i + 1) + "/" + LoopHandler.HOW_TO_COUNT + ")", true);
			if(i < elements.Length)
				elements[i] = Quad("element0" + (i + 1), panel, 0, 0, 3, true);
		}
		howTo.element01Renderer = elements[0];
		howTo.element02Renderer = elements[1];
		howTo.element03Renderer = elements[2];
		howTo.element04Renderer = elements[3];
		howTo.element05Renderer = elements[4];
		howTo.element06Renderer = elements[5];
		howTo.element07Renderer = elements[6];

		// music and sound effects
		AudioManager audio = new GameObject("AudioManager").AddComponent<AudioManager>();
		// Music plays on a looping source; sound effects use a second source on its own node.
		audio.ASMusic = Node("Music", audio.transform, 0, 0, true).AddComponent<AudioSource>();
		audio.ASMusic.loop = true;
		audio.ASSounds = Node("Sounds", audio.transform, 0, 0, true).AddComponent<AudioSource>();

		// the stage: its scripts start disabled, their Init enables them
		GameObject stageObject = new GameObject("Stage");
		// The stage, generator, level configuration and score scripts share one object and are
		// wired to each other through the stage script's fields.
		StageHandler stage = l.stageScript = stageObject.AddComponent<StageHandler>();
		ElementsGenerator generator = stage.generatorScript = stageObject.AddComponent<ElementsGenerator>();
		stage.levelConfigScript = stageObject.AddComponent<LevelsConfigurator>();
		ScoreHandler score = stage.scoreScript = stageObject.AddComponent<ScoreHandler>();
		stage.enabled = generator.enabled = stage.levelConfigScript.enabled = score.enabled = false;
		stage.startGameTextScript = startText;
		stage.inGameMsgTextScript = messageText;
		// The score script writes into the texts and coin mark made for the in-play UI above, the
		// same objects the main script holds.
		score.textCombo = combo;
		score.textCoins = l.textCoinsCount;
		score.eCoinRenderer = l.eCoinInGameRenderer;

		// prefabs: assets, never run, only copied
		List<GameObject> prefabs = new List<GameObject>();
		// Each builder below adds its roots to prefabs through Prefab, including the ragdolls made
		// inside Player and Biker, so the loop at the end reaches every one of them.
		stage.playerPrefab = Player(prefabs);
		// Only the mountain block gets a lake.
		stage.block01ForestPrefab = Block(prefabs, "Block01Forest", false);
		stage.block01MountainPrefab = Block(prefabs, "Block01Mountain", true);
		stage.block01CityPrefab = Block(prefabs, "Block01City", false);
		stage.block01TunnelPrefab = Block(prefabs, "Block01Tunnel", false);
		// Rival and cop share one builder; the type chooses the layer.
		generator.bikerRivalPrefab = Biker(prefabs, "BikerRival", BikersHandler.TYPE_RIVAL);
		generator.bikerCopPrefab = Biker(prefabs, "BikerCop", BikersHandler.TYPE_COP);
		// All cars share one size: 2 wide, 1.5 high and 4 long. The last number chooses the horn
		// clip.
		generator.basicCarBluePrefab = Vehicle(prefabs, "BasicCarBlue", EnemyHandler.TYPE_CAR, new Vector3(2, 1.5f, 4), 1);
		generator.basicCarGreenPrefab = Vehicle(prefabs, "BasicCarGreen", EnemyHandler.TYPE_CAR, new Vector3(2, 1.5f, 4), 2);
		generator.basicCarWhitePrefab = Vehicle(prefabs, "BasicCarWhite", EnemyHandler.TYPE_CAR, new Vector3(2, 1.5f, 4), 3);
		generator.basicCarTaxiPrefab = Vehicle(prefabs, "BasicCarTaxi", EnemyHandler.TYPE_CAR, new Vector3(2, 1.5f, 4), 4);
		generator.sportCarBlackPrefab = Vehicle(prefabs, "SportCarBlack", EnemyHandler.TYPE_SUPER_CAR, new Vector3(2, 1.2f, 4.4f), 5);
		generator.sportCarRedPrefab = Vehicle(prefabs, "SportCarRed", EnemyHandler.TYPE_SUPER_CAR, new Vector3(2, 1.2f, 4.4f), 1);
		generator.sportCarYellowPrefab = Vehicle(prefabs, "SportCarYellow", EnemyHandler.TYPE_SUPER_CAR, new Vector3(2, 1.2f, 4.4f), 2);
		generator.vanBluePrefab = Vehicle(prefabs, "VanBlue", EnemyHandler.TYPE_VAN, new Vector3(2.2f, 2.4f, 5), 3);
		generator.vanGreenPrefab = Vehicle(prefabs, "VanGreen", EnemyHandler.TYPE_VAN, new Vector3(2.2f, 2.4f, 5), 4);
		generator.vanWhitePrefab = Vehicle(prefabs, "VanWhite", EnemyHandler.TYPE_VAN, new Vector3(2.2f, 2.4f, 5), 5);
		// The truck is 10 long, so front = 5 and its ahead zone covers from 6 to 16 in front of
		// its centre.
		generator.truckPrefab = Vehicle(prefabs, "Truck", EnemyHandler.TYPE_TRUCK, new Vector3(2.6f, 3.5f, 10), 1);
		// The holder stays on layer 0; the pick-up inside goes on the StageHandler layer passed
		// here.
		generator.bonusCoinPrefab = Bonus(prefabs, "BonusCoin", BonusHandler.TYPE_COIN, StageHandler.BONUS_COIN);
		generator.bonusStarPrefab = Bonus(prefabs, "BonusStar", BonusHandler.TYPE_STAR, StageHandler.BONUS_STAR);
		generator.bonusMagnetPrefab = Bonus(prefabs, "BonusMagnet", BonusHandler.TYPE_MAGNET, StageHandler.BONUS_MAGNET);

		// Handed over only after every prefab is finished, so each one goes in with all its
		// children and components.
		foreach(GameObject prefab in prefabs)
			Host.Asset(prefab);
	}

	// The rider's bike: a trigger on the player layer, then the chassis box that turns solid in
	// a crash; the magnet and invincibility fields start off.
	private static Transform Player(List<GameObject> prefabs)
	{
		// Starts 10 along -z and, like every prefab, turned 180 degrees about y.
		GameObject go = Prefab(prefabs, "Player", StageHandler.PLAYER, new Vector3(0, 0, -10));
		PlayerHandler player = go.AddComponent<PlayerHandler>();
		player.objectRenderer = go.AddComponent<MeshRenderer>();
		// The root's trigger is 1 by 1.5 by 2; the chassis box below has the same footprint but is
		// 1.2 high and solid.
		Box(go, new Vector3(1, 1.5f, 2), true);
		GameObject chassis = Node("Chassis", go.transform, 0, 0, true);
		// Kinematic and without gravity, so physics does not move the chassis on its own.
		player.chassisRigidbody = Kinematic(chassis);
		player.chassisCollider = Box(chassis, new Vector3(1, 1.2f, 2), false);
		player.chassisCollider.enabled = false;
		player.frontWheel = Node("FrontWheel", chassis.transform, 0, 0, true).transform;
		player.rearWheel = Node("RearWheel", chassis.transform, 0, 0, true).transform;
		player.bikerTransform = Node("Biker", go.transform, 0, 0, true).transform;
		player.bikeShadowGO = Node("Shadow", go.transform, 0, 0, true);
		go.AddComponent<AudioSource>();
		go.AddComponent<Animation>();
		player.motorcycleTurboAClip = (AudioClip)Resources.Load("Audio/SFX/motorcycle_turbo", typeof(AudioClip));
		player.fxTurboTransform = Tinted("FxTurbo", go.transform, 0).transform;
		player.magnetGO1 = Node("Magnet", go.transform, 0, 0, false);
		// Turning the node 90 degrees about x lays the box's 14 by 14 face flat across the road,
		// and its 4 becomes the height.
		player.magnetGO1.transform.localEulerAngles = new Vector3(90, 0, 0);
		player.magnetGO1.layer = StageHandler.MAGNET_FIELD;
		Box(player.magnetGO1, new Vector3(14, 14, 4), true);
		// The ring is a child of the magnet node, so it shows and hides with it.
		player.magnetGO2 = Tinted("MagnetRing", player.magnetGO1.transform, StageHandler.MAGNET_FIELD);
		player.invincibilityGO = Tinted("Invincibility", go.transform, StageHandler.INVINCIBILITY_FIELD);
		// Tinted builds its object active, so the invincibility field is switched off here. Its 3
		// by 2 by 5 trigger is larger than the bike's own box.
		player.invincibilityGO.SetActive(false);
		Box(player.invincibilityGO, new Vector3(3, 2, 5), true);
		player.fxBonusParticlesGO = Node("FxBonusParticles", go.transform, 0, 0, false);
		player.fxBonusParticlesGO.AddComponent<ParticleSystem>();
		// The two smoke emitters sit 0.3 to either side of the bike's centre.
		player.playerSmokeLeft = Node("SmokeLeft", go.transform, 0.3f, 0, true).AddComponent<ParticleSystem>();
		player.playerSmokeRight = Node("SmokeRight", go.transform, -0.3f, 0, true).AddComponent<ParticleSystem>();
		// Its ragdoll prefab is built now and enters the list right after the player.
		player.ragdollPrefab = Ragdoll(prefabs, "PlayerRagdoll", RagdollHandler.TYPE_PLAYER);
		return go.transform;
	}

	// A rival or a cop: a trigger on its own layer (kicked rival, catching cop), a body that
	// reports its visibility, the chassis that tumbles when knocked down, three zones.
	private static Transform Biker(List<GameObject> prefabs, string name, int type)
	{
		// Rivals go on ENEMY_02; any other type goes on ENEMY_03.
		int layer = type == BikersHandler.TYPE_RIVAL ? StageHandler.ENEMY_02 : StageHandler.ENEMY_03;
		GameObject go = Prefab(prefabs, name, layer, Vector3.zero);
		BikersHandler biker = go.AddComponent<BikersHandler>();
		biker.type = type;
		biker.objectTransform = go.transform;
		Box(go, new Vector3(1, 1.5f, 2), true);
		go.AddComponent<AudioSource>();
		go.AddComponent<Animation>();
		biker.copSirenAClip = (AudioClip)Resources.Load("Audio/SFX/cop_siren", typeof(AudioClip));
		GameObject body = Node("Body", go.transform, 0, 0, true);
		body.AddComponent<MeshRenderer>();
		VisibilityHandler seen = body.AddComponent<VisibilityHandler>();
		// The visibility script gets the same type and a link to the biker's handler.
		seen.type = type;
		seen.bh = biker;
		biker.chassisTransform = Node("Chassis", go.transform, 0, 0, true).transform;
		// As for the player, the chassis is kinematic and its solid box starts off.
		biker.chassisRigidbody = Kinematic(biker.chassisTransform.gameObject);
		biker.chassisCollider = Box(biker.chassisTransform.gameObject, new Vector3(1, 1.2f, 2), false);
		biker.chassisCollider.enabled = false;
		biker.frontWheel = Node("FrontWheel", biker.chassisTransform, 0, 0, true).transform;
		biker.rearWheel = Node("RearWheel", biker.chassisTransform, 0, 0, true).transform;
		biker.bikerTransform = Node("Biker", go.transform, 0, 0, true).transform;
		biker.bikeShadowGO = Node("Shadow", go.transform, 0, 0, true);
		biker.lightsTransform = Node("Lights", go.transform, 0, 0, true).transform;
		biker.lightRedGO = Node("LightRed", biker.lightsTransform, 0, 0, false);
		biker.lightBlueGO = Node("LightBlue", biker.lightsTransform, 0, 0, false);
		// All three biker zones use the B_UP layer and carry no vehicle. The ahead zone, centred
		// at 9.5 and 15 long, reaches from 2 to 17 in front; each side zone is centred 2 to one
		// side and is 8 long.
		biker.boundingUp = Zone(go, "BoundingUp", BoundingHandler.TYPE_UP, StageHandler.B_UP, new Vector3(0, 0, -9.5f), new Vector3(1.5f, 2, 15), null);
		biker.boundingLeft = Zone(go, "BoundingLeft", BoundingHandler.TYPE_LEFT, StageHandler.B_UP, new Vector3(2, 0, 0), new Vector3(2, 2, 8), null);
		biker.boundingRight = Zone(go, "BoundingRight", BoundingHandler.TYPE_RIGHT, StageHandler.B_UP, new Vector3(-2, 0, 0), new Vector3(2, 2, 8), null);
		// The ragdoll's name is the biker's name plus Ragdoll.
		biker.ragdollPrefab = Ragdoll(prefabs, name + "Ragdoll", RagdollHandler.TYPE_RIVAL);
		return go.transform;
	}

	// A vehicle: its body box on the vehicle layer, and four zones, each lying ahead of or beside
	// it along the road (-z): ahead (resized by its speed), brake, left lane (+x), right lane.
	private static Transform Vehicle(List<GameObject> prefabs, string name, int type, Vector3 size, int horn)
	{
		// Every vehicle kind goes on the ENEMY_01 layer.
		GameObject go = Prefab(prefabs, name, StageHandler.ENEMY_01, Vector3.zero);
		EnemyHandler vehicle = go.AddComponent<EnemyHandler>();
		vehicle.type = type;
		vehicle.objectTransform = go.transform;
		go.AddComponent<MeshRenderer>();
		// Unlike the trigger zones, the body box is solid, and the root itself carries the
		// kinematic body.
		Box(go, size, false);
		Kinematic(go);
		go.AddComponent<AudioSource>();
		// The engine clip is chosen by the type constant's value and the horn clip by the horn
		// argument: a horn of 3 loads vehicle_horn_03.
		vehicle.vehicleEngineAClip = (AudioClip)Resources.Load("Audio/SFX/vehicle_engine_0" + type, typeof(AudioClip));
		vehicle.vehicleHornAClip = (AudioClip)Resources.Load("Audio/SFX/vehicle_horn_0" + horn, typeof(AudioClip));
		// Half the length: the distance from the centre to the front.
		float front = size.z * 0.5f;
		// For a car 4 long, front = 2. The ahead zone's centre is at -8, so it covers -3 to -13
		// along z; the brake zone's centre is at -4, so it covers -2.5 to -5.5, overlapping the
		// ahead zone's near end.
		vehicle.boundingUp = Zone(go, "BoundingUp", BoundingHandler.TYPE_UP, StageHandler.B_UP, new Vector3(0, 0, -front - 1 - 5), new Vector3(1.5f, 2, 10), vehicle);
		vehicle.boundingBrake = Zone(go, "BoundingBrake", BoundingHandler.TYPE_BRAKE, StageHandler.B_UP, new Vector3(0, 0, -front - 2), new Vector3(1.5f, 2, 3), vehicle);
		// The side zones stand a lane's width to each side and reach 3 beyond each end (10 long
		// for a car). Unlike the other zones, they use the B_LR layer.
		vehicle.boundingLeft = Zone(go, "BoundingLeft", BoundingHandler.TYPE_LEFT, StageHandler.B_LR, new Vector3(EnemyHandler.LANE_WIDTH, 0, 0), new Vector3(2, 2, size.z + 6), vehicle);
		vehicle.boundingRight = Zone(go, "BoundingRight", BoundingHandler.TYPE_RIGHT, StageHandler.B_LR, new Vector3(-EnemyHandler.LANE_WIDTH, 0, 0), new Vector3(2, 2, size.z + 6), vehicle);
		// The turn arrows and stop lights all start inactive.
		vehicle.leftArrow = Node("LeftArrow", go.transform, 0, 0, false);
		vehicle.rightArrow = Node("RightArrow", go.transform, 0, 0, false);
		vehicle.leftStop = Node("LeftStop", go.transform, 0, 0, false);
		vehicle.rightStop = Node("RightStop", go.transform, 0, 0, false);
		return go.transform;
	}

	// The zone's own frame is turned back to the road's, so that its centre is given along the
	// road whichever way the vehicle faces.
	private static BoundingHandler Zone(GameObject owner, string name, int type, int layer, Vector3 center, Vector3 size, EnemyHandler vehicle)
	{
		GameObject go = Node(name, owner.transform, 0, 0, true);
		// The prefab's 180 plus this 180 make a full turn, so at build time a centre of (0, 0, -8)
		// lies 8 along the world's -z.
		go.transform.localEulerAngles = new Vector3(0, 180, 0);
		go.layer = layer;
		BoundingHandler zone = go.AddComponent<BoundingHandler>();
		zone.boundingType = type;
		// eh stays null for a biker's zones.
		zone.eh = vehicle;
		zone.objectTransform = go.transform;
		zone.parentTransform = owner.transform;
		zone.boxCollider = Box(go, size, true);
		// Only the collider's centre is moved; the zone object stays at its owner's origin, so the
		// zone turns about the owner.
		zone.boxCollider.center = center;
		return zone;
	}

	// A bonus: a holder (its height is where the generator lays them) with the pick-up inside.
	private static Transform Bonus(List<GameObject> prefabs, string name, int type, int layer)
	{
		// The holder is raised 1 and stays on layer 0.
		GameObject go = Prefab(prefabs, name, 0, new Vector3(0, 1, 0));
		GameObject item = Node(name + "Item", go.transform, 0, 0, true);
		item.layer = layer;
		item.AddComponent<MeshRenderer>();
		Box(item, new Vector3(1, 1, 1), true);
		// The handler sits on the pick-up, with its trigger and bonus layer, not on the holder.
		item.AddComponent<BonusHandler>().bonusType = type;
		return go.transform;
	}

	private static Transform Ragdoll(List<GameObject> prefabs, string name, int type)
	{
		GameObject go = Prefab(prefabs, name, StageHandler.RAGDOLL, Vector3.zero);
		// Ragdolls carry the NEED_DESTROY tag and the RAGDOLL layer.
		go.tag = StageHandler.NEED_DESTROY;
		go.AddComponent<MeshRenderer>();
		// Unlike the chassis bodies, this body is not kinematic, so physics moves it.
		go.AddComponent<Rigidbody>();
		go.AddComponent<RagdollHandler>().type = type;
		return go.transform;
	}

	// A stretch of road 100 long from its origin along -z; its renderer sits mid-way, so that
	// the block is seen while the camera is over it or has it ahead. Two objects at its ends (the
	// tunnel's mouth and exit), roadside scenery that stops drawing once passed (ObjectInfo); the
	// mountain's lake ripples.
	private static Transform Block(List<GameObject> prefabs, string name, bool lake)
	{
		GameObject go = Prefab(prefabs, name, 0, Vector3.zero);
		// Undoes Prefab's 180-degree turn, so a block lies in the world's own frame.
		go.transform.rotation = Quaternion.identity;
		BlockInfo block = go.AddComponent<BlockInfo>();
		block.blockTransform = go.transform;
		block.blockRenderer = Node("Road", go.transform, 0, 0, true).AddComponent<MeshRenderer>();
		// For a block 100 long, the road renderer sits at z = -50 and the second end object at
		// -100, while the first stays at 0.
		block.blockRenderer.transform.localPosition = new Vector3(0, 0, -StageHandler.DEFAULT_BLOCK_LENGTH * 0.5f);
		block.blockObject01Renderer = Node("Object01", go.transform, 0, 0, true).AddComponent<MeshRenderer>();
		block.blockObject02Renderer = Node("Object02", go.transform, 0, 0, true).AddComponent<MeshRenderer>();
		block.blockObject02Renderer.transform.localPosition = new Vector3(0, 0, -StageHandler.DEFAULT_BLOCK_LENGTH);
		GameObject scenery = Node("Scenery", go.transform, -12, 0, true);
		// Node cannot set z, so the x passed to it is set again here together with z: the scenery
		// stands 12 to one side, halfway along the block.
		scenery.transform.localPosition = new Vector3(-12, 0, -StageHandler.DEFAULT_BLOCK_LENGTH * 0.5f);
		scenery.AddComponent<MeshRenderer>();
		scenery.AddComponent<ObjectInfo>();
		if(lake)
		{
			// The lake stands 12 to the other side from the scenery.
			GameObject water = Node("Lake", go.transform, 12, 0, true);
			water.AddComponent<MeshRenderer>();
			MeshFilter mesh = water.AddComponent<MeshFilter>();
			// Index i maps to column i % 4 and row i / 4, with rows going along -z: i = 5 gives
			// (1, 0, -1).
			mesh.sharedMesh.vertices = new Vector3[16];
			for(int i = 0; i < 16; i++)
				mesh.sharedMesh.vertices[i] = new Vector3(i % 4, 0, -i / 4);
			// The ripple script is given the lake's mesh filter.
			water.AddComponent<SinusCurveModifier>().meshFilter = mesh;
		}
		return go.transform;
	}

	/// <summary>
	/// Every prefab root is made here: it is named, put on its layer, placed, turned 180 degrees
	/// about y, and added to the list that BuildGame hands to Host.Asset.
	/// </summary>
	private static GameObject Prefab(List<GameObject> prefabs, string name, int layer, Vector3 position)
	{
		GameObject go = new GameObject(name);
		go.layer = layer;
		go.transform.position = position;
		go.transform.eulerAngles = new Vector3(0, 180, 0);
		prefabs.Add(go);
		return go;
	}

	// An effect mesh whose shader has a tint colour, on the given layer.
	private static GameObject Tinted(string name, Transform parent, int layer)
	{
		GameObject go = Node(name, parent, 0, 0, true);
		go.layer = layer;
		// Sets the tint to white at half alpha on the renderer's shared material.
		go.AddComponent<MeshRenderer>().sharedMaterial.SetColor("_TintColor", new Color(1, 1, 1, 0.5f));
		return go;
	}

	/// <summary>
	/// The size is in the object's local units, so its world size follows the object's scale.
	/// </summary>
	private static BoxCollider Box(GameObject go, Vector3 size, bool trigger)
	{
		BoxCollider box = go.AddComponent<BoxCollider>();
		box.size = size;
		box.isTrigger = trigger;
		return box;
	}

	/// <summary>
	/// Scripts, not physics, are left to move a body built here.
	/// </summary>
	private static Rigidbody Kinematic(GameObject go)
	{
		Rigidbody body = go.AddComponent<Rigidbody>();
		body.isKinematic = true;
		body.useGravity = false;
		return body;
	}

	private static GameObject MakeCamera(string name)
	{
		GameObject go = new GameObject(name);
		// Tagged MainCamera so that Camera.main finds it; the host's tap uses Camera.main to turn
		// a button's centre into a screen point.
		go.tag = "MainCamera";
		go.AddComponent<Camera>();
		return go;
	}

	// A screen that slides in and out: its container, in front of the camera.
	private static Transform SlidingScreen(Transform ui, string name, out ScreenTransition transition)
	{
		// Each screen container starts active at the UI centre; its transition script is given the
		// container's transform to move.
		GameObject go = Node(name, ui, 0, 0, true);
		transition = go.AddComponent<ScreenTransition>();
		transition.screenTransform = go.transform;
		return go.transform;
	}

	// A button: a quad with a box collider of its size, and its press effect; shown by the code.
	private static MeshRenderer Button(string name, Transform parent, float x, float y, Vector3 scale)
	{
		// Built at scale 1 so that the per-axis scale below is exact. The cube collider of QUAD
		// then has a world size of QUAD times the scale. The host's tap finds a button through the
		// LoopHandler field named after it plus Renderer and presses its collider's centre, so a
		// button's name, field and box must all match.
		MeshRenderer button = Quad(name, parent, x, y, 1, false);
		button.transform.localScale = Vector3.Scale(button.transform.localScale, scale);
		Box(button.gameObject, new Vector3(QUAD, QUAD, QUAD), false);
		button.gameObject.AddComponent<ButtonStandardHandler>();
		return button;
	}

	private static MeshRenderer Button(string name, Transform parent, float x, float y, float scale)
	{
		// A uniform scale: 5 gives a button 0.1 across.
		return Button(name, parent, x, y, new Vector3(scale, scale, scale));
	}

	// An in-play power-up button: it bounces instead of changing colour.
	private static MeshRenderer BounceButton(string name, Transform parent)
	{
		// Same box as a Button of scale 4, but without the standard press handler.
		MeshRenderer button = Quad(name, parent, 0, 0, 4, false);
		Box(button.gameObject, new Vector3(QUAD, QUAD, QUAD), false);
		button.gameObject.AddComponent<BounceEffect>();
		return button;
	}

	// A text that fades in (type 0 stays, type 1 leaves again); it starts hidden.
	private static TextMesh Notice(string name, Transform parent, string text, int type)
	{
		// The handler is given the text's transform, its type, and a waitTTL of 1.
		TextMesh notice = Text(name, parent, 0, 0, text, false);
		SimpleTextHandler handler = notice.gameObject.AddComponent<SimpleTextHandler>();
		handler.textTransform = notice.transform;
		handler.type = type;
		handler.waitTTL = 1;
		// A type 0 notice keeps its renderer on, so only its inactive node hides it. A type 1
		// notice also has its renderer off, and the host's status checks both.
		notice.GetComponent<MeshRenderer>().enabled = type == 0;
		return notice;
	}

	private static Simple2TextHandler TwoLineNotice(string name, Transform parent, string first, string second)
	{
		Simple2TextHandler notice = Node(name, parent, 0, 0.05f, true).AddComponent<Simple2TextHandler>();
		notice.textMsg01 = Text("textMsg01", notice.transform, 0, 0.02f, first, false);
		notice.textMsg02 = Text("textMsg02", notice.transform, 0, -0.02f, second, false);
		notice.textMsg01Transform = notice.textMsg01.transform;
		notice.textMsg02Transform = notice.textMsg02.transform;
		return notice;
	}

	private static TextMesh Text(string name, Transform parent, float x, float y, string text, bool active)
	{
		GameObject go = Node(name, parent, x, y, active);
		// The renderer is added before the text mesh; the host's status reads it through
		// GetComponent to decide whether the text is shown.
		go.AddComponent<MeshRenderer>();
		TextMesh mesh = go.AddComponent<TextMesh>();
		mesh.text = text;
		// Every text built, in either scene, is registered for the status.
		texts.Add(mesh);
		return mesh;
	}

	// A blank quad of the given scale.
	private static MeshRenderer Quad(string name, Transform parent, float x, float y, float scale, bool active)
	{
		GameObject go = Node(name, parent, x, y, active);
		// Node's local scale of 1/s times the scale gives a world scale equal to scale: a quad of
		// 3 under a button of 5 gets local scale 0.6 and world scale 3.
		go.transform.localScale = go.transform.localScale * scale;
		return go.AddComponent<MeshRenderer>();
	}

	// An object under the parent at (x, y) in the parent's unscaled units.
	private static GameObject Node(string name, Transform parent, float x, float y, bool active)
	{
		GameObject go = new GameObject(name);
		if(parent != null)
		{
			// Dividing by the parent's world scale turns (x, y) into world offsets, and the 1/s
			// scale gives the child world scale 1. Under a button of scale 5, y = -0.065 becomes
			// local -0.013. No parent built here has a zero scale component.
			go.transform.parent = parent;
			Vector3 s = parent.lossyScale;
			go.transform.localPosition = new Vector3(x / s.x, y / s.y, 0);
			go.transform.localRotation = Quaternion.identity;
			go.transform.localScale = new Vector3(1 / s.x, 1 / s.y, 1 / s.z);
		}
		// Set after parenting, so a child of an inactive node is hidden even when it is built
		// active.
		go.SetActive(active);
		return go;
	}
}
