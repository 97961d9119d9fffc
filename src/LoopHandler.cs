using System;
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

[Serializable]
public class LoopHandler : MonoBehaviour
{
    /// <summary>
    /// Ids stored in devicePlatform. Awake picks the Android, iOS or desktop value, and the
    /// platform branches throughout the class compare against those three.
    /// </summary>
    [NonSerialized]
    public static int PLATFORM_IOS = 0;
    [NonSerialized]
    public static int PLATFORM_ANDROID = 1;
    [NonSerialized]
    public static int PLATFORM_WINPHONE = 2;
    [NonSerialized]
    public static int PLATFORM_PSVITA = 3;
    [NonSerialized]
    public static int PLATFORM_DESKTOP = 4;
    
    /// <summary>
    /// SPLASH_STATE and ENTER_STATE both equal 0 but never meet. The first is a value of
    /// loopMainState (the first screen), the second a value of loopSubState (the first phase of any
    /// screen).
    /// </summary>
    [NonSerialized]
    public static int SPLASH_STATE = 0;
    [NonSerialized]
    public static int ENTER_STATE = 0;
    
    /// <summary>
    /// Horizontal offset of the warning text, set to 0.175 times the aspect ratio modifier in
    /// AdjustToCurrentScreen. A left warning is placed at +X and a right warning at -X.
    /// </summary>
    [NonSerialized]
    public static float WARNING_TEXT_X_POS = 0f;
    
    /// <summary>
    /// Splash hold timer. It counts up to 2 seconds while the logo is fully visible, before the
    /// splash may exit.
    /// </summary>
    private float timer1 = 0;
    /// <summary>
    /// Shared by two states. In play it is the life-up offer countdown: -1 means idle, it counts
    /// from 0 (or from 3 after a tutorial page), and the offer closes at 6 seconds. In game over it
    /// is set to 0 on ENTER and advances only during EXIT, which must last at least 4 seconds.
    /// </summary>
    private float timer2 = 0;
    /// <summary>
    /// Phase of the pulsing remove-ads and buy-coins buttons. It only grows, and Update's
    /// sin(angleRot1 * 6) makes each pulse repeat every 2π/6 ≈ 1.05 seconds.
    /// </summary>
    private float angleRot1 = 0;
    
    /// <summary>
    /// Direction of the start button's blink in the main menu: 0 lowers its alpha to 0 at 4 per
    /// second, 1 raises it to 1.5 at 2 per second.
    /// </summary>
    private int needFxState = 0;
    
    public MeshRenderer eCBGLogoRenderer = null;
    public MeshRenderer eCBGNameRenderer = null;
    public MeshRenderer eGameTitleRenderer = null;
    public MeshRenderer eFrame01Renderer = null;
    public MeshRenderer eCoin01Renderer = null;
    public MeshRenderer eCoin02Renderer = null;
    public MeshRenderer eCoin03Renderer = null;
    /// <summary>
    /// Only element 0 is touched here, and through its sharedMaterial. The coin texture set in
    /// LoadMenuAssets therefore reaches every renderer using that same material, and it is cleared
    /// again on unload and on quit.
    /// </summary>
    public MeshRenderer[] eCoinsRendererList = new MeshRenderer[20];
    /// <summary>
    /// Slot order matters: LoadMenuAssets gives slots 0 to 5 the coin, star, magnet, beer,
    /// player-life and no-cop sprites.
    /// </summary>
    public MeshRenderer[] eItemsRendererList = new MeshRenderer[6];
    /// <summary>
    /// Five level lights per upgrade. UpdateShopUI switches on light i when i + 1 is below the
    /// upgrade's level, so level 1 lights none and level 6 lights all five.
    /// </summary>
    public MeshRenderer[] eItem01LevelsRendererList = new MeshRenderer[5];
    public MeshRenderer[] eItem02LevelsRendererList = new MeshRenderer[5];
    public MeshRenderer[] eItem03LevelsRendererList = new MeshRenderer[5];
    public MeshRenderer[] eItem04LevelsRendererList = new MeshRenderer[5];
    public MeshRenderer eCoinInGameRenderer = null;
    public MeshRenderer bgStaticRenderer = null;
    /// <summary>
    /// Full-screen black quad. Its alpha is the fade between menu and gameplay and the 0.5 dim
    /// behind pause, game over and tutorial pages. Update tests it for exactly 1 or exactly 0 to
    /// find the first frame of a fade, so every path that ends a fade clamps it through SetAlpha.
    /// </summary>
    public MeshRenderer bgBlackRenderer = null;
    
    public MeshRenderer buttonStartRenderer = null;
    public MeshRenderer buttonMoreGamesRenderer = null;
    public MeshRenderer buttonSocialGamingRenderer = null;
    public MeshRenderer buttonCreditsRenderer = null;
    public MeshRenderer buttonQuitRenderer = null;
    
    public MeshRenderer buttonClearDataRenderer = null;
    public MeshRenderer buttonMenu01Renderer = null;
    public MeshRenderer buttonMenu02Renderer = null;
    public MeshRenderer buttonResume01Renderer = null;
    public MeshRenderer buttonResume02Renderer = null;
    public MeshRenderer buttonRetryRenderer = null;
    public MeshRenderer buttonPauseRenderer = null;
    public MeshRenderer buttonBack01Renderer = null;
    public MeshRenderer buttonBack02Renderer = null;
    public MeshRenderer buttonBack03Renderer = null;
    public MeshRenderer buttonBack04Renderer = null;
    public MeshRenderer buttonStage01Renderer = null;
    public MeshRenderer buttonStage02Renderer = null;
    public MeshRenderer buttonShopRenderer = null;
    public MeshRenderer buttonFreeCoinsRenderer = null;
    public MeshRenderer buttonRemoveAdsRenderer = null;
    public MeshRenderer buttonBuyCoinsRenderer = null;
    
    public MeshRenderer buttonItemPurchase01Renderer = null;
    public MeshRenderer buttonItemPurchase02Renderer = null;
    public MeshRenderer buttonItemPurchase03Renderer = null;
    public MeshRenderer buttonItemPurchase04Renderer = null;
    public MeshRenderer buttonItemPurchase05Renderer = null;
    public MeshRenderer buttonItemPurchase06Renderer = null;
    
    public MeshRenderer buttonCoinsPurchase01Renderer = null;
    public MeshRenderer buttonCoinsPurchase02Renderer = null;
    public MeshRenderer buttonCoinsPurchase03Renderer = null;
    public MeshRenderer buttonCoinsPurchase04Renderer = null;
    public MeshRenderer buttonCoinsPurchase05Renderer = null;
    
    public MeshRenderer buttonLifeUpInGameRenderer = null;
    public MeshRenderer buttonInvincibilityInGameRenderer = null;
    public MeshRenderer buttonAvoidCopInGameRenderer = null;
    
    public MeshRenderer buttonHowToOnRenderer = null;
    public MeshRenderer buttonMusicOnRenderer = null;
    public MeshRenderer buttonSoundOnRenderer = null;
    public MeshRenderer buttonHowToOffRenderer = null;
    public MeshRenderer buttonMusicOffRenderer = null;
    public MeshRenderer buttonSoundOffRenderer = null;

    /// <summary>
    /// Cached in Awake because the title shake and the two button pulses move these every frame.
    /// </summary>
    private Transform eGameTitleTransform = null;
    private Transform buttonRemoveAdsTransform = null;
    private Transform buttonBuyCoinsTransform = null;
    
    /// <summary>
    /// Captured at the end of AdjustToCurrentScreen. The title shake and the pulses add their
    /// per-frame offset to these values, not to the current transform, so the motion never drifts.
    /// </summary>
    private Vector3 defaultGameTitlePos = Vector3.zero;
    private Vector3 defaultRemoveAdsButtonScale = Vector3.zero;
    private Vector3 defaultBuyCoinsButtonScale = Vector3.zero;
    
    //////////////
    
    private Collider buttonStartCollider = null;
    /// <summary>
    /// Each collider and handler here and above is fetched in Awake from the matching renderer by
    /// FetchButton. Update raycasts a collider and counts the hit only while its handler is
    /// RELEASED, so a button still playing its press animation ignores new taps.
    /// </summary>
    private Collider buttonMoreGamesCollider = null;
    private Collider buttonSocialGamingCollider = null;
    private Collider buttonCreditsCollider = null;
    private Collider buttonQuitCollider = null;
    
    private Collider buttonClearDataCollider = null;
    private Collider buttonHowToOnCollider = null;
    private Collider buttonMusicOnCollider = null;
    private Collider buttonSoundOnCollider = null;
    private Collider buttonBack01Collider = null;
    private Collider buttonBack02Collider = null;
    private Collider buttonBack03Collider = null;
    private Collider buttonBack04Collider = null;
    
    private Collider buttonMenu01Collider = null;
    private Collider buttonMenu02Collider = null;
    private Collider buttonResume01Collider = null;
    private Collider buttonResume02Collider = null;
    private Collider buttonRetryCollider = null;
    private Collider buttonPauseCollider = null;
    
    private Collider buttonStage01Collider = null;
    private Collider buttonStage02Collider = null;
    private Collider buttonShopCollider = null;
    private Collider buttonFreeCoinsCollider = null;
    private Collider buttonRemoveAdsCollider = null;
    private Collider buttonBuyCoinsCollider = null;

    private Collider buttonItemPurchase01Collider = null;
    private Collider buttonItemPurchase02Collider = null;
    private Collider buttonItemPurchase03Collider = null;
    private Collider buttonItemPurchase04Collider = null;
    private Collider buttonItemPurchase05Collider = null;
    private Collider buttonItemPurchase06Collider = null;

    private Collider buttonCoinsPurchase01Collider = null;
    private Collider buttonCoinsPurchase02Collider = null;
    private Collider buttonCoinsPurchase03Collider = null;
    private Collider buttonCoinsPurchase04Collider = null;
    private Collider buttonCoinsPurchase05Collider = null;
    
    /// <summary>
    /// The three in-game power-up buttons have no ButtonStandardHandler. Update accepts hits on
    /// them only while their GameObject is active.
    /// </summary>
    private Collider buttonLifeUpInGameCollider = null;
    private Collider buttonInvincibilityInGameCollider = null;
    private Collider buttonAvoidCopInGameCollider = null;
	
	/////////////
    
    public ScreenTransition mainScreenTransitionScript = null;
    /// <summary>
    /// One transition per screen. Each UPDATE ignores taps until its own transition state is back
    /// to NONE, so a fade in or fade out is never cut short by a second tap.
    /// </summary>
    public ScreenTransition creditsScreenTransitionScript = null;
    public ScreenTransition stagesScreenTransitionScript = null;
    public ScreenTransition shopItemsScreenTransitionScript = null;
    public ScreenTransition shopCoinsScreenTransitionScript = null;
    public ScreenTransition pauseScreenTransitionScript = null;
    public ScreenTransition gameoverScreenTransitionScript = null;
    
    /// <summary>
    /// The active flag of its GameObject doubles as the "warning already showing" marker in play,
    /// so Init runs once per warning rather than every frame.
    /// </summary>
    public BounceEffect textWarningScript = null;
    
    /// <summary>
    /// The first is fetched from the logo renderer in Awake and started when the splash logo
    /// becomes visible.
    /// </summary>
    private LogoEffectHandler logoEffect1Script = null;
    private LogoEffectHandler logoEffect2Script = null;
    
    private ButtonStandardHandler buttonStartScript = null;
    private ButtonStandardHandler buttonMoreGamesScript = null;
    private ButtonStandardHandler buttonSocialGamingScript = null;
    private ButtonStandardHandler buttonCreditsScript = null;
    private ButtonStandardHandler buttonQuitScript = null;
    
    private ButtonStandardHandler buttonClearDataScript = null;
    private ButtonStandardHandler buttonHowToOnScript = null;
    private ButtonStandardHandler buttonMusicOnScript = null;
    private ButtonStandardHandler buttonSoundOnScript = null;
    private ButtonStandardHandler buttonBack01Script = null;
    private ButtonStandardHandler buttonBack02Script = null;
    private ButtonStandardHandler buttonBack03Script = null;
    private ButtonStandardHandler buttonBack04Script = null;
    
    private ButtonStandardHandler buttonMenu01Script = null;
    private ButtonStandardHandler buttonMenu02Script = null;
    private ButtonStandardHandler buttonResume01Script = null;
    private ButtonStandardHandler buttonResume02Script = null;
    private ButtonStandardHandler buttonRetryScript = null;
    private ButtonStandardHandler buttonPauseScript = null;
    
    private ButtonStandardHandler buttonStage01Script = null;
    private ButtonStandardHandler buttonStage02Script = null;
    private ButtonStandardHandler buttonShopScript = null;
    private ButtonStandardHandler buttonFreeCoinsScript = null;
    private ButtonStandardHandler buttonRemoveAdsScript = null;
    private ButtonStandardHandler buttonBuyCoinsScript = null;

    private ButtonStandardHandler buttonItemPurchase01Script = null;
    private ButtonStandardHandler buttonItemPurchase02Script = null;
    private ButtonStandardHandler buttonItemPurchase03Script = null;
    private ButtonStandardHandler buttonItemPurchase04Script = null;
    private ButtonStandardHandler buttonItemPurchase05Script = null;
    private ButtonStandardHandler buttonItemPurchase06Script = null;
    
    private ButtonStandardHandler buttonCoinsPurchase01Script = null;
    private ButtonStandardHandler buttonCoinsPurchase02Script = null;
    private ButtonStandardHandler buttonCoinsPurchase03Script = null;
    private ButtonStandardHandler buttonCoinsPurchase04Script = null;
    private ButtonStandardHandler buttonCoinsPurchase05Script = null;
    
    /// <summary>
    /// Fetched from the power-up buttons in Awake. Init(2, 3.2f) runs each time one of them is
    /// shown in play.
    /// </summary>
    private BounceEffect buttonLifeUpScript = null;
    private BounceEffect buttonInvincibilityScript = null;
    private BounceEffect buttonAvoidCopScript = null;
    
    /// <summary>
    /// The pause and game-over screens wait for their title text to report DONE, then Clear it back
    /// to NONE, and accept button taps only while it is NONE.
    /// </summary>
    private SimpleTextHandler textPauseScript = null;
    private SimpleTextHandler textGameOverScript = null;
    private SimpleTextHandler textKickMsgScript = null;
    private SimpleTextHandler textKickScoreScript = null;
    private SimpleTextHandler textPlaytimeMsgScript = null;
    private SimpleTextHandler textPlaytimeScoreScript = null;

    /// <summary>
    /// Shown while the screen fades to black on the way into or out of gameplay. The ENTER of play
    /// or of the main menu hides it again.
    /// </summary>
    public TextMesh textLoading = null;
    
    /// <summary>
    /// One coin label per screen: stage select, item shop and coin shop. Every method that writes
    /// them writes all three, then copies availableCoins into lastAvailableCoins.
    /// </summary>
    public TextMesh textCoinsAvailable01 = null;
    public TextMesh textCoinsAvailable02 = null;
    public TextMesh textCoinsAvailable03 = null;
    
    public TextMesh textGameVersion = null;
    public TextMesh textSpecialThanks = null;
    public TextMesh textThankYou_1 = null;
    public TextMesh textThankYou_2 = null;
    public TextMesh textThankYou_3 = null;
    
    public TextMesh textItem01Cost = null;
    public TextMesh textItem02Cost = null;
    public TextMesh textItem03Cost = null;
    public TextMesh textItem04Cost = null;
    public TextMesh textShopLifeUpCount = null;
    public TextMesh textShopAvoidCopCount = null;
    
    public TextMesh textPause = null;
    public TextMesh textGameOver = null;

    public TextMesh textStatBonusPlaytime = null;
    public TextMesh textStatEnemiesKicked = null;
    public TextMesh textStatStarsPicked = null;
    public TextMesh textStatCoinsCollected = null;
    public TextMesh textStatTotalScore = null;
    
    public TextMesh textPlayScore = null;
    public TextMesh textKickMsg = null;
    public TextMesh textKickScore = null;
    public TextMesh textPlaytimeMsg = null;
    public TextMesh textPlaytimeScore = null;
    public TextMesh textCoinsCount = null;
    public TextMesh textLifeUpMsg = null;
    public TextMesh textLifeUpCount = null;
    public TextMesh textInvincibilityCount = null;
    public TextMesh textAvoidCopCount = null;
    
    /// <summary>
    /// Public static flags shared with other classes. gameInPause is true while gameplay is halted
    /// by pause, game over or a tutorial page. needGamePauseState and needGameOverState are
    /// requests that the play state turns into the pause or game-over screen. needHowToPlayPause
    /// asks for a tutorial page.
    /// </summary>
    public static bool gameInPause = false;
    public static bool needGamePauseState = false;
    public static bool needGameOverState = false;
    public static bool needHowToPlayPause = false;
    
    /// <summary>
    /// One-shot requests read in the play state's UPDATE. Each is reset on the frame it is handled.
    /// All but the three button flags are also reset when play exits.
    /// </summary>
    public static bool needKickScoreText = false;
    public static bool needPlaytimeScoreText = false;
    public static bool needWarningLeftText = false;
    public static bool needWarningRightText = false;
    public static bool needLifeUpButton = false;
    public static bool needInvincibilityButton = false;
    public static bool needAvoidCopButton = false;
    /// <summary>
    /// Tutorial phase in play: -1 means no page, 0 means a page is showing with the game halted, 1
    /// means resume was tapped and the button's animation is still running.
    /// </summary>
    public static int currentHowToPlayState = -1;
    
    [NonSerialized]
    public static int HOW_TO_COUNT = 8;
    /// <summary>
    /// One entry per tutorial page, mirrored to the PlayerPrefs keys "howTo{i}-show". The settings
    /// toggle writes 2 to every entry to turn tutorials off and 0 to turn them on. InitUserData
    /// treats a stored 1 as 0.
    /// </summary>
    public static int[] howToTextsNeededList = null;
    
    /// <summary>
    /// Settings flags, 1 for on and 0 for off. They are loaded from and saved to the "howToOn",
    /// "musicOn" and "soundOn" preferences.
    /// </summary>
    public static int enableHowToPlay = 1;
    public static int enableMusic = 1;
    public static int enableSound = 1;
    
    /// <summary>
    /// Set on each play ENTER. The black screen left by loading is then faded out before any other
    /// play logic runs.
    /// </summary>
    private bool needInGameFadeIn = false;

    public static Vector2 scaleFactors = Vector2.zero;
    
    [NonSerialized]
    public static bool adsRemoved = false;
    
    public StageHandler stageScript = null;
    public HowToPlayManager howToManagerScript = null;

    public ParticleSystem gameTitleParticleFX = null;
    
    private Camera mainCamera = null;
    private Transform cameraTransform = null;
    private Transform objectTransform = null;
    
    private Texture2D buttonAdvancedTex = null;
    private Texture2D buttonAdvancedOffTex = null;
    
    [NonSerialized]
    public static float SCREEN_AR_3_2 = 1.5f;
    [NonSerialized]
    public static float SCREEN_AR_4_3 = 1.33f;
    [NonSerialized]
    public static float SCREEN_AR_5_3 = 1.66f;
    [NonSerialized]
    public static float SCREEN_AR_5_3_B = 1.7f;
    [NonSerialized]
    public static float SCREEN_AR_16_9 = 1.77f;
    [NonSerialized]
    public static float SCREEN_AR_16_10 = 1.6f;
    [NonSerialized]
    public static float SCREEN_AR_9_5 = 1.8f;
    [NonSerialized]
    public static float xWidth = 0;
    [NonSerialized]
    public static float yHeight = 0;
    
    [NonSerialized]
    public static bool isTablet = false;
    
    [NonSerialized]
    public static int MAIN_STATE = 1;
    [NonSerialized]
    public static int CREDITS_STATE = 2;
    [NonSerialized]
    public static int STAGE_STATE = 3;
    [NonSerialized]
    public static int SHOP_ITEMS_STATE = 4;
    [NonSerialized]
    public static int SHOP_COINS_STATE = 5;
    [NonSerialized]
    public static int PLAY_STATE = 6;
    [NonSerialized]
    public static int PAUSE_STATE = 7;
    [NonSerialized]
    public static int GAMEOVER_STATE = 8;
    
    [NonSerialized]
    public static int NONE = -1;
    
    [NonSerialized]
    public static int loopMainState = SPLASH_STATE;
    [NonSerialized]
    public static int loopSubState = ENTER_STATE;
    [NonSerialized]
    public static int loopPrevState = NONE;
    [NonSerialized]
    public static int loopNewState = NONE;
    
    [NonSerialized]
    public static int UPDATE_STATE = 1;
    [NonSerialized]
    public static int EXIT_STATE = 2;
    
    [NonSerialized]
    public static int devicePlatform = 0;
    
    [NonSerialized]
    public static float deviceScreenAR = 0;

    /// <summary>
    /// Gate for leaving the splash. While it is false, the splash stays in UPDATE after the
    /// 2-second hold.
    /// </summary>
    private bool isAppLicensed = true;

    [NonSerialized]
    public static float BALOON_BTN_MAX_SCALE = 1f;
	
	private bool iOSVersion6 = false;
	
	[NonSerialized]
    public static int REVMOB = 0;
	/// <summary>
	/// Becomes true once ShowBannerAd has created the AdMob banner on Android. Later calls only
	/// hide or unhide that banner. RemoveAds destroys it and sets this back to false.
	/// </summary>
	private bool isBannerCreated = false;
	private bool isIADAvailable = false;
    
	/// <summary>
	/// Set by BillingSupportedEvent. Until then, the Android coin pack buttons show an
	/// "unavailable" alert instead of starting a purchase.
	/// </summary>
	private bool isInAppBillingSupported = false;

    /// <summary>
    /// Records that the player asked for the more-games list, so a cache callback arriving later
    /// still shows it. DidCacheMoreAppsEvent, DidFailToLoadMoreAppsEvent and each main menu entry
    /// clear it.
    /// </summary>
    private bool requestMoreApps = false;
    
    /// <summary>
    /// Interstitial pacing, used only on iOS and Android. interstitialShowInterval counts calls to
    /// ShowExtraInterstitialAd since the last ad was requested. interstitialTimer counts seconds
    /// since then, with -1 meaning no ad yet or pacing reset. A new ad is requested only when the
    /// count is 0 and the timer is -1 or has reached INTERSTITIAL_TTL (100 seconds).
    /// </summary>
    private int interstitialShowInterval = 0;
    private float interstitialTimer = -1;
    private float INTERSTITIAL_TTL = 100;
    
    /// <summary>
    /// With a frequency of 2, the call that requests an ad is followed by two calls that do not.
    /// See ShowExtraInterstitialAd.
    /// </summary>
    private int INTERSTITIAL_MENU_FREQUENCY = 2;
    private int INTERSTITIAL_INGAME_FREQUENCY = 2;
	
	/// <summary>
	/// availableCoins is the live balance. lastAvailableCoins is the value last written to the coin
	/// labels. UpdateCoinsEarned compares the two to detect changes and announce gains.
	/// </summary>
	public static int availableCoins = 0;
    public static int lastAvailableCoins = 0;
    /// <summary>
    /// Loaded from the "need_coins" preference, which is 1 on first launch. While true, the first
    /// Tapjoy balance read is added to the local coins instead of being corrected toward them.
    /// </summary>
    private bool needFetchingCoins = false;

    /// <summary>
    /// tapjoyConnectCalled makes the two connect callbacks request the point balance only once.
    /// tapjoyLoadCalled makes the two balance callbacks apply only the first result.
    /// </summary>
    private bool tapjoyConnectCalled = false;
    private bool tapjoyLoadCalled = false;

    /// <summary>
    /// Prices in coins. The four upgrade costs below are per level and are multiplied by the
    /// current level; the life-up and avoid-cop prices are flat.
    /// </summary>
    private int REMOVE_ADS_COST = 40000;
    private int UNLOCK_STAGE_02_COST = 5000;
    
    private int COINS_FREQ_UP_COST = 250;
    private int STARS_FREQ_UP_COST = 750;
    private int MAGNET_DURATION_UP_COST = 750;
    private int INVINCIBILITY_DURATION_UP_COST= 1250;
    private int LIFE_UP_COST = 400;
    private int AVOID_COP_UP_COST = 200;
    /// <summary>
    /// Upgrade levels run from 1 to 6. The shop and UnlockItem stop at 6, so each upgrade can be
    /// bought five times.
    /// </summary>
    private int MAX_POW_LEVEL = 6;

    /// <summary>
    /// Service ids passed to ShowExtraInterstitialAd, alongside REVMOB above.
    /// </summary>
    public static int CHARTBOOST = 1;
    public static int TAPJOY = 2;
    public static int HEYZAP = 3;
    public static int APPFLOOD = 4;
    
    /// <summary>
    /// Item ids accepted by UnlockItem.
    /// </summary>
    private static int REMOVE_ADS_REQUEST = 1;
    private static int UNLOCK_STAGE_02_REQUEST = 2;
    
    private static int COINS_FREQ_UP_REQUEST = 3;
    private static int STARS_FREQ_UP_REQUEST = 4;
    private static int MAGNET_DURATION_UP_REQUEST = 5;
    private static int INVINCIBILITY_DURATION_UP_REQUEST = 6;
    private static int LIFE_UP_REQUEST = 7;
    private static int AVOID_COP_UP_REQUEST = 8;

    /// <summary>
    /// 0 means locked and any value above 0 means unlocked. Stage 2 is bought for
    /// UNLOCK_STAGE_02_COST coins.
    /// </summary>
    public static int stage01UnlockState = 1;
    public static int stage02UnlockState = 0;
    
    [NonSerialized]
    public static int coinsFrequencyLevel = 1;
    [NonSerialized]
    public static int starsFrequencyLevel = 1;
    [NonSerialized]
    public static int magnetDurationLevel = 1;
    [NonSerialized]
    public static int invincibilityDurationLevel = 1;
    /// <summary>
    /// Consumable counts, with defaults of 3 and 4 in InitUserData. The item shop raises them up to
    /// 9, and each tap of the matching in-game button lowers them by one.
    /// </summary>
    [NonSerialized]
    public static int lifeCount = 0;
    [NonSerialized]
    public static int avoidCopCount = 0;
    
    private string[] buttonLabels = new string[1];
    private string[] button2Labels = new string[2];

    /// <summary>
    /// These flags switch alternative Android branches: different alerts and store links, and fewer
    /// buttons and ads. Start turns samsungExtraAds on from a web reply, which re-enables the
    /// ad-driven features. samsungSocialGaming controls whether the social button is shown.
    /// </summary>
    private bool isSamsungAndroidMarket = false;
    private bool samsungExtraAds = false;
    private bool samsungSocialGaming = false;

    /// <summary>
    /// Prepares everything before the first frame: caches components, loads saved data, lays out
    /// the UI for the screen's aspect ratio, frees assets this platform does not use, shows the
    /// splash objects, opens the social session and, on Android, subscribes the plugin callbacks.
    /// Every renderer and text field it reads must be assigned in the inspector, or it stops with a
    /// NullReferenceException.
    /// </summary>
    public virtual void Awake()
    {
        // Cached because Update builds a ray from it for every touch or click.
        mainCamera = Camera.main;
        
        // Any platform other than Android and iOS, including the editor, takes the desktop paths:
        // mouse input, immediate quit, and coin buttons that add coins directly.
        if(Application.platform == RuntimePlatform.Android)
            devicePlatform = PLATFORM_ANDROID;
        
        else if(Application.platform == RuntimePlatform.IPhonePlayer)
            devicePlatform = PLATFORM_IOS;
        
        else devicePlatform = PLATFORM_DESKTOP;
        
        // Landscape: the long side is the width; the ratio is cut to two decimals, as the
        // SCREEN_AR_* constants are.
        xWidth = Mathf.Max(Screen.width, Screen.height);
        yHeight = Mathf.Min(Screen.width, Screen.height);
        // Example: 1024x768 gives 1024 * 100 / 768 = 133.33, truncated to 133, then 1.33, which
        // equals SCREEN_AR_4_3.
        deviceScreenAR = (int)(xWidth * 100 / yHeight) / 100f;
        
        // Each button's collider and ButtonStandardHandler come from the same GameObject as its
        // renderer.
        FetchButton(buttonStartRenderer, out buttonStartCollider, out buttonStartScript);
        FetchButton(buttonMoreGamesRenderer, out buttonMoreGamesCollider, out buttonMoreGamesScript);
        FetchButton(buttonSocialGamingRenderer, out buttonSocialGamingCollider, out buttonSocialGamingScript);
        FetchButton(buttonCreditsRenderer, out buttonCreditsCollider, out buttonCreditsScript);
        FetchButton(buttonQuitRenderer, out buttonQuitCollider, out buttonQuitScript);
        FetchButton(buttonClearDataRenderer, out buttonClearDataCollider, out buttonClearDataScript);
        FetchButton(buttonHowToOnRenderer, out buttonHowToOnCollider, out buttonHowToOnScript);
        FetchButton(buttonMusicOnRenderer, out buttonMusicOnCollider, out buttonMusicOnScript);
        FetchButton(buttonSoundOnRenderer, out buttonSoundOnCollider, out buttonSoundOnScript);
        FetchButton(buttonBack01Renderer, out buttonBack01Collider, out buttonBack01Script);
        FetchButton(buttonBack02Renderer, out buttonBack02Collider, out buttonBack02Script);
        FetchButton(buttonBack03Renderer, out buttonBack03Collider, out buttonBack03Script);
        FetchButton(buttonBack04Renderer, out buttonBack04Collider, out buttonBack04Script);
        FetchButton(buttonMenu01Renderer, out buttonMenu01Collider, out buttonMenu01Script);
        FetchButton(buttonMenu02Renderer, out buttonMenu02Collider, out buttonMenu02Script);
        FetchButton(buttonResume01Renderer, out buttonResume01Collider, out buttonResume01Script);
        FetchButton(buttonResume02Renderer, out buttonResume02Collider, out buttonResume02Script);
        FetchButton(buttonRetryRenderer, out buttonRetryCollider, out buttonRetryScript);
        FetchButton(buttonPauseRenderer, out buttonPauseCollider, out buttonPauseScript);
        FetchButton(buttonStage01Renderer, out buttonStage01Collider, out buttonStage01Script);
        FetchButton(buttonStage02Renderer, out buttonStage02Collider, out buttonStage02Script);
        FetchButton(buttonShopRenderer, out buttonShopCollider, out buttonShopScript);
        FetchButton(buttonFreeCoinsRenderer, out buttonFreeCoinsCollider, out buttonFreeCoinsScript);
        FetchButton(buttonRemoveAdsRenderer, out buttonRemoveAdsCollider, out buttonRemoveAdsScript);
        FetchButton(buttonBuyCoinsRenderer, out buttonBuyCoinsCollider, out buttonBuyCoinsScript);
        FetchButton(buttonItemPurchase01Renderer, out buttonItemPurchase01Collider, out buttonItemPurchase01Script);
        FetchButton(buttonItemPurchase02Renderer, out buttonItemPurchase02Collider, out buttonItemPurchase02Script);
        FetchButton(buttonItemPurchase03Renderer, out buttonItemPurchase03Collider, out buttonItemPurchase03Script);
        FetchButton(buttonItemPurchase04Renderer, out buttonItemPurchase04Collider, out buttonItemPurchase04Script);
        FetchButton(buttonItemPurchase05Renderer, out buttonItemPurchase05Collider, out buttonItemPurchase05Script);
        FetchButton(buttonItemPurchase06Renderer, out buttonItemPurchase06Collider, out buttonItemPurchase06Script);
        FetchButton(buttonCoinsPurchase01Renderer, out buttonCoinsPurchase01Collider, out buttonCoinsPurchase01Script);
        FetchButton(buttonCoinsPurchase02Renderer, out buttonCoinsPurchase02Collider, out buttonCoinsPurchase02Script);
        FetchButton(buttonCoinsPurchase03Renderer, out buttonCoinsPurchase03Collider, out buttonCoinsPurchase03Script);
        FetchButton(buttonCoinsPurchase04Renderer, out buttonCoinsPurchase04Collider, out buttonCoinsPurchase04Script);
        FetchButton(buttonCoinsPurchase05Renderer, out buttonCoinsPurchase05Collider, out buttonCoinsPurchase05Script);
        
        // The power-up buttons get a BounceEffect instead of a ButtonStandardHandler, and Update
        // checks their active state instead of a RELEASED state.
        buttonLifeUpInGameCollider = buttonLifeUpInGameRenderer.collider;
        buttonInvincibilityInGameCollider = buttonInvincibilityInGameRenderer.collider;
        buttonAvoidCopInGameCollider = buttonAvoidCopInGameRenderer.collider;
        
        buttonLifeUpScript = buttonLifeUpInGameRenderer.GetComponent<BounceEffect>();
        buttonInvincibilityScript = buttonInvincibilityInGameRenderer.GetComponent<BounceEffect>();
        buttonAvoidCopScript = buttonAvoidCopInGameRenderer.GetComponent<BounceEffect>();
        
        logoEffect1Script = eCBGLogoRenderer.GetComponent<LogoEffectHandler>();
        
        textPauseScript = textPause.GetComponent<SimpleTextHandler>();
        textGameOverScript = textGameOver.GetComponent<SimpleTextHandler>();
        textKickMsgScript = textKickMsg.GetComponent<SimpleTextHandler>();
        textKickScoreScript = textKickScore.GetComponent<SimpleTextHandler>();
        textPlaytimeMsgScript = textPlaytimeMsg.GetComponent<SimpleTextHandler>();
        textPlaytimeScoreScript = textPlaytimeScore.GetComponent<SimpleTextHandler>();
        
        // Cached for the title shake and the two button pulses.
        eGameTitleTransform = eGameTitleRenderer.transform;
        buttonRemoveAdsTransform = buttonRemoveAdsRenderer.transform;
        buttonBuyCoinsTransform = buttonBuyCoinsRenderer.transform;
        
        // Must run before the steps below. It reads the settings, unlocks, levels, counts and the
        // need_coins flag that the later steps and the first frames depend on.
        InitUserData();
        
        // Both fields start equal, so UpdateCoinsEarned does not announce the saved balance as a
        // new reward.
        availableCoins = lastAvailableCoins = PlayerPrefs.GetInt("availableCoins", 0);
        
        // Lays out the UI once and records the default title position and button scales that
        // Update animates from.
        AdjustToCurrentScreen();
        // Frees plugin objects and assets this platform does not use, then collects memory.
        UnloadUnusedGameAssets();
        // loopMainState is still SPLASH_STATE here, so this activates the logo objects with their
        // renderers disabled. The first Update frame takes the disabled logo renderer as its cue
        // to start the splash.
        ActivateUI();
        
        // Play Games on Android, Game Center on iOS, none elsewhere.
        if(devicePlatform == PLATFORM_ANDROID)
            SocialGaming.InitGameSession(SocialGaming.PLAY_GAMES);
        
        else if(devicePlatform == PLATFORM_IOS)
            SocialGaming.InitGameSession(SocialGaming.GAME_CENTER);
        
        else SocialGaming.InitGameSession(SocialGaming.NONE);
        
        // PLUGINS
        if(devicePlatform == PLATFORM_ANDROID)
        {
            // Android only. Alert buttons, billing, ChartBoost caching, AdColony reward videos and
            // Tapjoy each report back through the methods subscribed here.
            EtceteraAndroidManager.alertButtonClickedEvent += AlertButtonClickedEvent;
            
            GoogleIABManager.billingSupportedEvent += BillingSupportedEvent;
            GoogleIABManager.queryInventorySucceededEvent += QueryInventorySucceededEvent;
            GoogleIABManager.purchaseSucceededEvent += PurchaseSucceededEvent;
            GoogleIABManager.purchaseFailedEvent += PurchaseFailedEvent;
            GoogleIABManager.consumePurchaseSucceededEvent += ConsumePurchaseSucceededEvent;
            GoogleIABManager.consumePurchaseFailedEvent += ConsumePurchaseFailedEvent;
            // Starts billing. Support is reported through BillingSupportedEvent, which then
            // queries for purchases not yet consumed.
            GoogleIAB.init("YOUR_GOOGLE_PLAY_PUBLIC_KEY");
            
            ChartBoostAndroidManager.didCacheInterstitialEvent += DidCacheInterstitialEvent;
            ChartBoostAndroidManager.didFailToLoadInterstitialEvent += DidFailToLoadInterstitialEvent;
            ChartBoostAndroidManager.didCacheMoreAppsEvent += DidCacheMoreAppsEvent;
            ChartBoostAndroidManager.didFailToLoadMoreAppsEvent += DidFailToLoadMoreAppsEvent;
            ChartBoostAndroid.init("YOUR_CHARTBOOST_APP_ID", "YOUR_CHARTBOOST_APP_SIGNATURE");
            
            // Reward videos started by the free-coins button finish in OnV4VCResult.
            AdColony.OnV4VCResult = OnV4VCResult;
            AdColony.OnVideoStarted = OnVideoStarted;
            AdColony.OnVideoFinished = OnVideoFinished;
            AdColony.Configure("1.0", "YOUR_ADCOLONY_APP_ID", "YOUR_ADCOLONY_ZONE_ID");
            
            // Tapjoy answers by name: TapjoyConnectSuccess/Fail, TapPointsLoaded/Error,
            // FullScreenAdLoaded/Error on this object.
            TapjoyPlugin.SetCallbackHandler(gameObject.name);
            TapjoyPlugin.RequestTapjoyConnect("YOUR_TAPJOY_APP_ID", "YOUR_TAPJOY_SECRET_KEY");
        }
    }
    
    /// <summary>
    /// Fills both out parameters from the renderer's GameObject. A missing handler component leaves
    /// the field null, and Update's state check on that button then throws.
    /// </summary>
    private void FetchButton(MeshRenderer buttonRenderer, out Collider buttonCollider, out ButtonStandardHandler buttonScript)
    {
        buttonCollider = buttonRenderer.collider;
        buttonScript = buttonRenderer.GetComponent<ButtonStandardHandler>();
    }
    
    /// <summary>
    /// Runs as a coroutine after Awake. Only for the isSamsungAndroidMarket build with a network
    /// connection, it asks a web script whether extra ads are allowed.
    /// </summary>
    public virtual IEnumerator Start()
    {
        if (Application.internetReachability != NetworkReachability.NotReachable && devicePlatform == PLATFORM_ANDROID && isSamsungAndroidMarket)
        {
            string url01 = "https://script.google.com/macros/s/YOUR_SCRIPT_ID/exec?value=dmracing-samsung_extra_ads";
            WWW www01 = new WWW(url01);
            // Suspends the coroutine until the request finishes; the rest of the app keeps running
            // meanwhile.
            yield return www01;
            
            // Only the exact reply "yes" turns samsungExtraAds on. Any other reply, or a failed
            // request, leaves it false.
            if(www01.text == "yes")
                samsungExtraAds = true;
        }
    }
	
	// Update is called once per frame
	public virtual void Update()
	{
        // One frame of the state machine. Input is turned into tapped flags first, then exactly
        // one main state's phase runs. Every fade and timer below uses this clamped delta.
        float dtm = Time.deltaTime;
        // Caps the step at 1/16 second, so after a hitch a fade or timer advances by at most
        // 0.0625. Example: a 0.2-second frame moves the splash logo's alpha by 0.047 instead of
        // 0.15.
        if(dtm > 0.0625f)
            dtm = 0.0625f;
        
        // Advances only while an interstitial pacing period is running (timer at 0 or above); -1
        // keeps it stopped.
        if(interstitialTimer >= 0)
            interstitialTimer += dtm;
        
		// Reused by every raycast below. Only whether a raycast hits matters; the hit details are
		// never read.
		Ray touchRay = new Ray();
		RaycastHit rayHit = new RaycastHit();
		
		// Each flag means "this button was hit this frame", and some numbers mean different
		// buttons on different screens. tapped3 is the social button in the menu but Menu on pause
		// and game over. tapped6 is resume, and tapped7 is any Back button. tapped16 and tapped17
		// are the stage buttons in stage select but the invincibility and avoid-cop buttons in
		// play.
		bool tapped1 = false;
		bool tapped2 = false;
		bool tapped3 = false;
		bool tapped4 = false;
		bool tapped5 = false;
		bool tapped6 = false;
		bool tapped7 = false;
		bool tapped8 = false;
		bool tapped9 = false;
		bool tapped11 = false;
		bool tapped12 = false;
		bool tapped13 = false;
		bool tapped14 = false;
		bool tapped15 = false;
        bool tapped16 = false;
		bool tapped17 = false;
		bool tapped18 = false;
		bool tapped19 = false;
		bool tapped20 = false;
		bool tapped21 = false;
		bool tapped22 = false;
		bool tapped23 = false;
		bool tapped24 = false;
		bool tapped25 = false;
		bool tapped26 = false;
		bool tapped27 = false;
		bool tapped28 = false;
        bool tapped29 = false;
		bool tapped30 = false;
		bool tapped31 = false;
		bool tapped32 = false;
		
		//MOBILE BUILD PLATFORMS
		if(devicePlatform == PLATFORM_IOS || devicePlatform == PLATFORM_ANDROID)
		{
			// Only touches that begin this frame count, so a held finger does not repeat. Several
			// new touches in one frame can each set a flag.
			foreach(Touch touch in Input.touches)
			{
				touchRay = mainCamera.ScreenPointToRay(touch.position);
				
				if(touch.phase == TouchPhase.Began)
				{
                    if(loopMainState == MAIN_STATE)
                    {
                        // The else-if chain lets one touch hit at most one button, checked in the
                        // order written. Raycasts reach 20 units from the camera.
                        if(buttonStartScript.state == ButtonStandardHandler.RELEASED && buttonStartCollider.Raycast(touchRay, out rayHit, 20f))
                        {
                            tapped1 = true;
                        }
                        
                        else if(buttonMoreGamesScript.state == ButtonStandardHandler.RELEASED && buttonMoreGamesCollider.Raycast(touchRay, out rayHit, 20f))
                        {
                            tapped2 = true;
                        }
                        
                        else if(buttonSocialGamingScript.state == ButtonStandardHandler.RELEASED && buttonSocialGamingCollider.Raycast(touchRay, out rayHit, 20f))
                        {
                            tapped3 = true;
                        }
                        
                        else if(buttonCreditsScript.state == ButtonStandardHandler.RELEASED && buttonCreditsCollider.Raycast(touchRay, out rayHit, 20f))
                        {
                            tapped4 = true;
                        }
					
                        else if(buttonQuitScript.state == ButtonStandardHandler.RELEASED && buttonQuitCollider.Raycast(touchRay, out rayHit, 20f))
                        {
                            tapped5 = true;
                        }
                    }
                    
                    else if(loopMainState == CREDITS_STATE)
                    {
                        // Settings screen buttons. Back sets the shared tapped7.
                        if(buttonClearDataScript.state == ButtonStandardHandler.RELEASED && buttonClearDataCollider.Raycast(touchRay, out rayHit, 20f))
                        {
                            tapped11 = true;
                        }
                        
                        else if(buttonHowToOnScript.state == ButtonStandardHandler.RELEASED && buttonHowToOnCollider.Raycast(touchRay, out rayHit, 20f))
                        {
                            tapped12 = true;
                        }
                        
                        else if(buttonMusicOnScript.state == ButtonStandardHandler.RELEASED && buttonMusicOnCollider.Raycast(touchRay, out rayHit, 20f))
                        {
                            tapped13 = true;
                        }
                        
                        else if(buttonSoundOnScript.state == ButtonStandardHandler.RELEASED && buttonSoundOnCollider.Raycast(touchRay, out rayHit, 20f))
                        {
                            tapped14 = true;
                        }
                        
                        else if(buttonBack01Script.state == ButtonStandardHandler.RELEASED && buttonBack01Collider.Raycast(touchRay, out rayHit, 20f))
                        {
                            tapped7 = true;
                        }
                    }
                    
                    else if(loopMainState == STAGE_STATE)
                    {
                        // Stage select buttons. The stage buttons use tapped16 and tapped17, which
                        // play reuses for power-ups.
                        if(buttonStage01Script.state == ButtonStandardHandler.RELEASED && buttonStage01Collider.Raycast(touchRay, out rayHit, 20f))
                        {
                            tapped16 = true;
                        }
                        
                        else if(buttonStage02Script.state == ButtonStandardHandler.RELEASED && buttonStage02Collider.Raycast(touchRay, out rayHit, 20f))
                        {
                            tapped17 = true;
                        }
                        
                        else if(buttonShopScript.state == ButtonStandardHandler.RELEASED && buttonShopCollider.Raycast(touchRay, out rayHit, 20f))
                        {
                            tapped18 = true;
                        }
                        
                        else if(buttonFreeCoinsScript.state == ButtonStandardHandler.RELEASED && buttonFreeCoinsCollider.Raycast(touchRay, out rayHit, 20f))
                        {
                            tapped19 = true;
                        }
                        
                        else if(buttonBack02Script.state == ButtonStandardHandler.RELEASED && buttonBack02Collider.Raycast(touchRay, out rayHit, 20f))
                        {
                            tapped7 = true;
                        }

                        else if(buttonRemoveAdsScript.state == ButtonStandardHandler.RELEASED && buttonRemoveAdsCollider.Raycast(touchRay, out rayHit, 20f))
                        {
                            tapped20 = true;
                        }
                    }
					
					else if(loopMainState == SHOP_ITEMS_STATE)
                    {
                        // Item shop purchase buttons, then buy-coins and Back.
                        if(buttonItemPurchase01Script.state == ButtonStandardHandler.RELEASED && buttonItemPurchase01Collider.Raycast(touchRay, out rayHit, 20f))
                        {
                            tapped22 = true;
                        }
                        
                        else if(buttonItemPurchase02Script.state == ButtonStandardHandler.RELEASED && buttonItemPurchase02Collider.Raycast(touchRay, out rayHit, 20f))
                        {
                            tapped23 = true;
                        }
                        
                        else if(buttonItemPurchase03Script.state == ButtonStandardHandler.RELEASED && buttonItemPurchase03Collider.Raycast(touchRay, out rayHit, 20f))
                        {
                            tapped24 = true;
                        }
                        
                        else if(buttonItemPurchase04Script.state == ButtonStandardHandler.RELEASED && buttonItemPurchase04Collider.Raycast(touchRay, out rayHit, 20f))
                        {
                            tapped25 = true;
                        }
                        
                        else if(buttonItemPurchase05Script.state == ButtonStandardHandler.RELEASED && buttonItemPurchase05Collider.Raycast(touchRay, out rayHit, 20f))
                        {
                            tapped26 = true;
                        }
                        
                        else if(buttonItemPurchase06Script.state == ButtonStandardHandler.RELEASED && buttonItemPurchase06Collider.Raycast(touchRay, out rayHit, 20f))
                        {
                            tapped27 = true;
                        }

						else if(buttonBuyCoinsScript.state == ButtonStandardHandler.RELEASED && buttonBuyCoinsCollider.Raycast(touchRay, out rayHit, 20f))
                        {
                            tapped21 = true;
                        }
                        
                        else if(buttonBack03Script.state == ButtonStandardHandler.RELEASED && buttonBack03Collider.Raycast(touchRay, out rayHit, 20f))
                        {
                            tapped7 = true;
                        }
                    }
                    
                    else if(loopMainState == SHOP_COINS_STATE)
                    {
                        // Coin shop packs, then Back.
                        if(buttonCoinsPurchase01Script.state == ButtonStandardHandler.RELEASED && buttonCoinsPurchase01Collider.Raycast(touchRay, out rayHit, 20f))
                        {
                            tapped28 = true;
                        }
                        
                        else if(buttonCoinsPurchase02Script.state == ButtonStandardHandler.RELEASED && buttonCoinsPurchase02Collider.Raycast(touchRay, out rayHit, 20f))
                        {
                            tapped29 = true;
                        }
                        
                        else if(buttonCoinsPurchase03Script.state == ButtonStandardHandler.RELEASED && buttonCoinsPurchase03Collider.Raycast(touchRay, out rayHit, 20f))
                        {
                            tapped30 = true;
                        }
                        
                        else if(buttonCoinsPurchase04Script.state == ButtonStandardHandler.RELEASED && buttonCoinsPurchase04Collider.Raycast(touchRay, out rayHit, 20f))
                        {
                            tapped31 = true;
                        }
                        
                        else if(buttonCoinsPurchase05Script.state == ButtonStandardHandler.RELEASED && buttonCoinsPurchase05Collider.Raycast(touchRay, out rayHit, 20f))
                        {
                            tapped32 = true;
                        }
                        
                        else if(buttonBack04Script.state == ButtonStandardHandler.RELEASED && buttonBack04Collider.Raycast(touchRay, out rayHit, 20f))
                        {
                            tapped7 = true;
                        }
                    }
					
					else if(loopMainState == PLAY_STATE)
                    {
                        // In play the pause button is checked first, so a touch over both it and
                        // another button pauses.
                        if(buttonPauseScript.state == ButtonStandardHandler.RELEASED && buttonPauseCollider.Raycast(touchRay, out rayHit, 20f))
                        {
                            tapped8 = true;
                        }
                        
                        else if(buttonResume02Renderer.gameObject.activeSelf && buttonResume02Script.state == ButtonStandardHandler.RELEASED && buttonResume02Collider.Raycast(touchRay, out rayHit, 20f))
                        {
                            // The second resume button exists only while a tutorial page is open,
                            // so its GameObject must be active before it can be hit.
                            tapped6 = true;
                        }
                        
                        else if(buttonLifeUpInGameCollider.gameObject.activeSelf && buttonLifeUpInGameCollider.Raycast(touchRay, out rayHit, 20f))
                        {
                            // Power-up buttons count only while shown.
                            tapped15 = true;
                        }
                        
                        else if(buttonInvincibilityInGameCollider.gameObject.activeSelf && buttonInvincibilityInGameCollider.Raycast(touchRay, out rayHit, 20f))
                        {
                            tapped16 = true;
                        }
                        
                        else if(buttonAvoidCopInGameCollider.gameObject.activeSelf && buttonAvoidCopInGameCollider.Raycast(touchRay, out rayHit, 20f))
                        {
                            tapped17 = true;
                        }
                    }
                    
                    else if(loopMainState == PAUSE_STATE)
                    {
                        // Pause and game over both map their Menu button to tapped3.
                        if(buttonMenu01Script.state == ButtonStandardHandler.RELEASED && buttonMenu01Collider.Raycast(touchRay, out rayHit, 20f))
                        {
                            tapped3 = true;
                        }
                        
                        else if(buttonResume01Script.state == ButtonStandardHandler.RELEASED && buttonResume01Collider.Raycast(touchRay, out rayHit, 20f))
                        {
                            tapped6 = true;
                        }
                    }
                    
                    else if(loopMainState == GAMEOVER_STATE)
                    {
						if(buttonMenu02Script.state == ButtonStandardHandler.RELEASED && buttonMenu02Collider.Raycast(touchRay, out rayHit, 20f))
						{
							tapped3 = true;
						}
						
						else if(buttonRetryScript.state == ButtonStandardHandler.RELEASED && buttonRetryCollider.Raycast(touchRay, out rayHit, 20f))
						{
							tapped9 = true;
						}
                    }
                }
            }
        }
		
		//NON-MOBILE BUILD PLATFORMS
		else if(devicePlatform == PLATFORM_DESKTOP)
		{
			// Desktop reads only the left mouse button's press. The screen branches below mirror
			// the touch branches above.
			if(Input.GetMouseButtonDown(0))
			{
				touchRay = mainCamera.ScreenPointToRay(Input.mousePosition);
				
				if(loopMainState == MAIN_STATE)
				{
					if(buttonStartScript.state == ButtonStandardHandler.RELEASED && buttonStartCollider.Raycast(touchRay, out rayHit, 20f))
					{
						tapped1 = true;
					}
					
					else if(buttonMoreGamesScript.state == ButtonStandardHandler.RELEASED && buttonMoreGamesCollider.Raycast(touchRay, out rayHit, 20f))
					{
						tapped2 = true;
					}
					
					else if(buttonSocialGamingScript.state == ButtonStandardHandler.RELEASED && buttonSocialGamingCollider.Raycast(touchRay, out rayHit, 20f))
					{
						tapped3 = true;
					}
					
					else if(buttonCreditsScript.state == ButtonStandardHandler.RELEASED && buttonCreditsCollider.Raycast(touchRay, out rayHit, 20f))
					{
						tapped4 = true;
					}
					
					else if(buttonQuitScript.state == ButtonStandardHandler.RELEASED && buttonQuitCollider.Raycast(touchRay, out rayHit, 20f))
					{
						tapped5 = true;
					}
				}
				
				else if(loopMainState == MAIN_STATE || loopMainState == CREDITS_STATE)
				{
					// Only CREDITS_STATE reaches this branch, because MAIN_STATE is taken by the
					// branch above.
					if(buttonClearDataScript.state == ButtonStandardHandler.RELEASED && buttonClearDataCollider.Raycast(touchRay, out rayHit, 20f))
					{
						tapped11 = true;
					}
					
					else if(buttonHowToOnScript.state == ButtonStandardHandler.RELEASED && buttonHowToOnCollider.Raycast(touchRay, out rayHit, 20f))
					{
						tapped12 = true;
					}
					
					else if(buttonMusicOnScript.state == ButtonStandardHandler.RELEASED && buttonMusicOnCollider.Raycast(touchRay, out rayHit, 20f))
					{
						tapped13 = true;
					}
					
					else if(buttonSoundOnScript.state == ButtonStandardHandler.RELEASED && buttonSoundOnCollider.Raycast(touchRay, out rayHit, 20f))
					{
						tapped14 = true;
					}
					
					else if(buttonBack01Script.state == ButtonStandardHandler.RELEASED && buttonBack01Collider.Raycast(touchRay, out rayHit, 20f))
					{
						tapped7 = true;
					}
				}
                
                else if(loopMainState == STAGE_STATE)
                {
					if(buttonStage01Script.state == ButtonStandardHandler.RELEASED && buttonStage01Collider.Raycast(touchRay, out rayHit, 20f))
					{
						tapped16 = true;
					}
					
					else if(buttonStage02Script.state == ButtonStandardHandler.RELEASED && buttonStage02Collider.Raycast(touchRay, out rayHit, 20f))
					{
						tapped17 = true;
					}
					
					else if(buttonShopScript.state == ButtonStandardHandler.RELEASED && buttonShopCollider.Raycast(touchRay, out rayHit, 20f))
					{
						tapped18 = true;
					}
                    
                    else if(buttonFreeCoinsScript.state == ButtonStandardHandler.RELEASED && buttonFreeCoinsCollider.Raycast(touchRay, out rayHit, 20f))
                    {
                        tapped19 = true;
                    }
					
					else if(buttonBack02Script.state == ButtonStandardHandler.RELEASED && buttonBack02Collider.Raycast(touchRay, out rayHit, 20f))
					{
						tapped7 = true;
					}

                    else if(buttonRemoveAdsScript.state == ButtonStandardHandler.RELEASED && buttonRemoveAdsCollider.Raycast(touchRay, out rayHit, 20f))
                    {
                        tapped20 = true;
                    }
                }
				
				else if(loopMainState == SHOP_ITEMS_STATE)
                {
                    if(buttonItemPurchase01Script.state == ButtonStandardHandler.RELEASED && buttonItemPurchase01Collider.Raycast(touchRay, out rayHit, 20f))
                    {
                        tapped22 = true;
                    }
                    
                    else if(buttonItemPurchase02Script.state == ButtonStandardHandler.RELEASED && buttonItemPurchase02Collider.Raycast(touchRay, out rayHit, 20f))
                    {
                        tapped23 = true;
                    }
                    
                    else if(buttonItemPurchase03Script.state == ButtonStandardHandler.RELEASED && buttonItemPurchase03Collider.Raycast(touchRay, out rayHit, 20f))
                    {
                        tapped24 = true;
                    }
                    
                    else if(buttonItemPurchase04Script.state == ButtonStandardHandler.RELEASED && buttonItemPurchase04Collider.Raycast(touchRay, out rayHit, 20f))
                    {
                        tapped25 = true;
                    }
                    
                    else if(buttonItemPurchase05Script.state == ButtonStandardHandler.RELEASED && buttonItemPurchase05Collider.Raycast(touchRay, out rayHit, 20f))
                    {
                        tapped26 = true;
                    }
                    
                    else if(buttonItemPurchase06Script.state == ButtonStandardHandler.RELEASED && buttonItemPurchase06Collider.Raycast(touchRay, out rayHit, 20f))
                    {
                        tapped27 = true;
                    }

					else if(buttonBuyCoinsScript.state == ButtonStandardHandler.RELEASED && buttonBuyCoinsCollider.Raycast(touchRay, out rayHit, 20f))
                    {
                        tapped21 = true;
                    }
                    
                    else if(buttonBack03Script.state == ButtonStandardHandler.RELEASED && buttonBack03Collider.Raycast(touchRay, out rayHit, 20f))
                    {
                        tapped7 = true;
                    }
                }
				
                else if(loopMainState == SHOP_COINS_STATE)
                {
                    if(buttonCoinsPurchase01Script.state == ButtonStandardHandler.RELEASED && buttonCoinsPurchase01Collider.Raycast(touchRay, out rayHit, 20f))
                    {
                        tapped28 = true;
                    }
                    
                    else if(buttonCoinsPurchase02Script.state == ButtonStandardHandler.RELEASED && buttonCoinsPurchase02Collider.Raycast(touchRay, out rayHit, 20f))
                    {
                        tapped29 = true;
                    }
                    
                    else if(buttonCoinsPurchase03Script.state == ButtonStandardHandler.RELEASED && buttonCoinsPurchase03Collider.Raycast(touchRay, out rayHit, 20f))
                    {
                        tapped30 = true;
                    }
                    
                    else if(buttonCoinsPurchase04Script.state == ButtonStandardHandler.RELEASED && buttonCoinsPurchase04Collider.Raycast(touchRay, out rayHit, 20f))
                    {
                        tapped31 = true;
                    }
                    
                    else if(buttonCoinsPurchase05Script.state == ButtonStandardHandler.RELEASED && buttonCoinsPurchase05Collider.Raycast(touchRay, out rayHit, 20f))
                    {
                        tapped32 = true;
                    }
                    
                    else if(buttonBack04Script.state == ButtonStandardHandler.RELEASED && buttonBack04Collider.Raycast(touchRay, out rayHit, 20f))
                    {
                        tapped7 = true;
                    }
                }
				
				else if(loopMainState == PLAY_STATE)
				{
					if(buttonPauseScript.state == ButtonStandardHandler.RELEASED && buttonPauseCollider.Raycast(touchRay, out rayHit, 20f))
					{
						tapped8 = true;
					}
					
					else if(buttonResume02Renderer.gameObject.activeSelf && buttonResume02Script.state == ButtonStandardHandler.RELEASED && buttonResume02Collider.Raycast(touchRay, out rayHit, 20f))
					{
						tapped6 = true;
					}
					
					else if(buttonLifeUpInGameCollider.gameObject.activeSelf && buttonLifeUpInGameCollider.Raycast(touchRay, out rayHit, 20f))
					{
						tapped15 = true;
					}
					
					else if(buttonInvincibilityInGameCollider.gameObject.activeSelf && buttonInvincibilityInGameCollider.Raycast(touchRay, out rayHit, 20f))
					{
						tapped16 = true;
					}
					
					else if(buttonAvoidCopInGameCollider.gameObject.activeSelf && buttonAvoidCopInGameCollider.Raycast(touchRay, out rayHit, 20f))
					{
						tapped17 = true;
					}
				}
				
				else if(loopMainState == PAUSE_STATE)
				{
					if(buttonMenu01Script.state == ButtonStandardHandler.RELEASED && buttonMenu01Collider.Raycast(touchRay, out rayHit, 20f))
					{
						tapped3 = true;
					}
					
					else if(buttonResume01Script.state == ButtonStandardHandler.RELEASED && buttonResume01Collider.Raycast(touchRay, out rayHit, 20f))
					{
						tapped6 = true;
					}
				}
				
				else if(loopMainState == GAMEOVER_STATE)
				{
					if(buttonMenu02Script.state == ButtonStandardHandler.RELEASED && buttonMenu02Collider.Raycast(touchRay, out rayHit, 20f))
					{
						tapped3 = true;
					}
					
					else if(buttonRetryScript.state == ButtonStandardHandler.RELEASED && buttonRetryCollider.Raycast(touchRay, out rayHit, 20f))
					{
						tapped9 = true;
					}
				}
			}
		}
		
		///////////////////////////////////////////////////////////////////////////////////
		///////////////////////////////////////////////////////////////////////////////////
		
		//SPLASH STATE/////////////////////////////////////////////
        if(loopMainState == SPLASH_STATE)
        {
            // Splash, first phase. On the first frame the logo renderers are still disabled, which
            // triggers loading the menu assets, starting the menu music and showing the logo at
            // alpha 0. Later frames fade it in.
            if(loopSubState == ENTER_STATE)
            {
                if(eCBGLogoRenderer.enabled == false)
                {
                    // Also loads the two logo textures, because loopMainState is still
                    // SPLASH_STATE.
                    LoadMenuAssets();
                    
                    AudioManager.PlayMusic(AudioManager.MENU_MUSIC);
                    
                    eCBGLogoRenderer.enabled = true;
                    eCBGNameRenderer.enabled = true;
                    
                    // Enabled at alpha 0 so the first visible frame is transparent. The fade below
                    // raises both renderers together.
                    SetAlpha(eCBGLogoRenderer, 0);
                    SetAlpha(eCBGNameRenderer, 0);
                    logoEffect1Script.Init();
                }
                
                else
                {
                    // Raises alpha by 0.75 per second, so the fade-in takes about 1.33 seconds
                    // whatever the frame rate.
                    SetAlpha(eCBGLogoRenderer, eCBGLogoRenderer.material.color.a + (dtm * 0.75f));
                    SetAlpha(eCBGNameRenderer, eCBGNameRenderer.material.color.a + (dtm * 0.75f));
                    
                    // Clamps both renderers to exactly 1 and resets timer1 for the hold that
                    // follows.
                    if(eCBGLogoRenderer.material.color.a >= 1)
                    {
                        timer1 = 0;
                        
                        SetAlpha(eCBGLogoRenderer, 1);
                        SetAlpha(eCBGNameRenderer, 1);
                        
                        loopSubState = UPDATE_STATE;
                    }
                }
            }
            
            else if(loopSubState == UPDATE_STATE)
            {
                // Holds the full logo for 2 seconds. Moving on to EXIT also requires
                // isAppLicensed.
                if(timer1 < 2)
                    timer1 += dtm;
                
                else if(timer1 >= 2)
                {
                    if(isAppLicensed == true)
                    {
                        loopSubState = EXIT_STATE;
                        loopNewState = MAIN_STATE;
                    }
                }
            }
            
            else if(loopSubState == EXIT_STATE)
            {
                // Fades out at the same 0.75-per-second rate as the fade-in.
                SetAlpha(eCBGLogoRenderer, eCBGLogoRenderer.material.color.a - (dtm * 0.75f));
                SetAlpha(eCBGNameRenderer, eCBGNameRenderer.material.color.a - (dtm * 0.75f));
                
                if(eCBGLogoRenderer.material.color.a <= 0)
                {
                    timer1 = 0;

                    // Leaves the black overlay fully opaque. The main menu's ENTER sees alpha
                    // exactly 1, treats it as an arrival from a black screen, and fades it out
                    // over one second.
                    SetAlpha(bgBlackRenderer, 1);
                    
                    // The logos are shown only once, so their objects are destroyed rather than
                    // hidden. Later null checks on eCBGLogoRenderer see the destroyed object as
                    // null.
                    Destroy(eCBGLogoRenderer.gameObject);
                    Destroy(eCBGNameRenderer.gameObject);
                    
                    AudioManager.PlaySoundFX(AudioManager.UI_SHOW_TITLE);
                    // Frees whatever the destroyed logos no longer reference.
                    CleanUp();
                    
                    loopMainState = MAIN_STATE;
                    loopSubState = ENTER_STATE;
                    loopPrevState = SPLASH_STATE;
                    loopNewState = NONE;
                }
            }
        }
		
		//MAIN STATE/////////////////////////////////////////////
        else if(loopMainState == MAIN_STATE)
        {
            // Main menu entry. Arriving from splash, pause or game over, the overlay is exactly 1
            // on the first frame: the setup block runs once, then the overlay fades at 1 per
            // second. Arriving from settings or stage select, the overlay is already 0, so the
            // first frame goes straight to the block below that activates the menu.
            if(loopSubState == ENTER_STATE)
            {
                if(bgBlackRenderer.material.color.a == 1)
                {
                    // Only when returning from gameplay: restores normal screen sleep, hides the
                    // banner, hides the loading text and switches back to menu music.
                    if(loopPrevState == PAUSE_STATE || loopPrevState == GAMEOVER_STATE)
                    {
						if(devicePlatform == PLATFORM_IOS || devicePlatform == PLATFORM_ANDROID)
							Screen.sleepTimeout = SleepTimeout.SystemSetting;
						
                        // show false hides the banner, with no delay.
                        if(adsRemoved == false) StartCoroutine(ShowBannerAd(false, 0));
                        
                        textLoading.gameObject.SetActive(false);
                        textLoading.renderer.enabled = false;
                        
                        AudioManager.PlayMusic(AudioManager.MENU_MUSIC);
                    }
                    
                    ActivateUI();
                    
                    // Starts the menu's fade-in after a black-screen arrival. Menu-to-menu
                    // arrivals use different arguments below.
                    mainScreenTransitionScript.Init(ScreenTransition.START_FADE_IN, 5, 5, 1);
                }

                // Fades at 1 per second. For a menu-to-menu arrival this pushes an alpha of 0
                // below 0, and the check below clamps it on the same frame.
                SetAlpha(bgBlackRenderer, bgBlackRenderer.material.color.a - dtm);
                
                if(bgBlackRenderer.material.color.a <= 0)
                {
                    SetAlpha(bgBlackRenderer, 0);
                    
                    // Menu-to-menu return; the splash, pause and game-over paths already activated
                    // the menu above. The title goes back to its default position, which the shake
                    // had moved.
                    if(loopPrevState == CREDITS_STATE || loopPrevState == STAGE_STATE)
                    {
                        ActivateUI();
                        
                        eGameTitleTransform.localPosition = defaultGameTitlePos;
                        
                        mainScreenTransitionScript.Init(ScreenTransition.START_FADE_IN, 1, 5, 1);
                    }
					
					// Every completed main menu entry is a pacing opportunity for a full-screen
					// ad: ChartBoost on iOS, AppFlood elsewhere. ShowExtraInterstitialAd decides
					// whether one is actually requested.
					if(adsRemoved == false && Application.internetReachability != NetworkReachability.NotReachable)
					{
						if(!isSamsungAndroidMarket || samsungExtraAds)
						{
							if(devicePlatform == PLATFORM_IOS)
   								ShowExtraInterstitialAd(CHARTBOOST, INTERSTITIAL_MENU_FREQUENCY);
							
							else ShowExtraInterstitialAd(APPFLOOD, INTERSTITIAL_MENU_FREQUENCY);
						}
					}
					
                    // interstitialShowInterval is 1 only between the call that requested an ad and
                    // the next call. The review prompt is therefore skipped on the same entry that
                    // just requested an ad.
                    if(devicePlatform == PLATFORM_ANDROID && Application.internetReachability != NetworkReachability.NotReachable && interstitialShowInterval != 1)
					{
                        if(!isSamsungAndroidMarket)
                            EtceteraAndroid.askForReview(3, 0, 1, "Rate Deadly Moto Racing!", "Support this game and rate it on Google Play. Check also our other great games!", false);
					}
					
					else if(devicePlatform == PLATFORM_IOS && Application.internetReachability != NetworkReachability.NotReachable && interstitialShowInterval != 1)
					{
					}
                    
                    // Drops a more-games request left over from an earlier visit, so a late cache
                    // callback does not show the list unasked.
                    if(requestMoreApps == true)
                        requestMoreApps = false;
					
					// Pre-caches the more-games list so the button can show it at once.
					if(devicePlatform == PLATFORM_ANDROID)
					{
						if(!isSamsungAndroidMarket || samsungExtraAds)
							ChartBoostAndroid.cacheMoreApps();
					}
					
					else if(devicePlatform == PLATFORM_IOS)
					{
					}
					
                    if(devicePlatform == PLATFORM_ANDROID && !isSamsungAndroidMarket)
                        SocialGaming.CheckConnectionToGooglePlus();

                    loopSubState = UPDATE_STATE;
                }
            }
            
            else if(loopSubState == UPDATE_STATE)
            {
                // Blinks the start button between alpha 0 and 1.5. The fall takes 0.375 seconds at
                // 4 per second; the rise takes 0.75 seconds at 2 per second.
                if(needFxState == 0)
                {
                    SetAlpha(buttonStartRenderer, buttonStartRenderer.material.color.a - (dtm * 4));
                    
                    if(buttonStartRenderer.material.color.a <= 0)
                    {
                        SetAlpha(buttonStartRenderer, 0);
                        needFxState = 1;
                    }
                }
                
                else if(needFxState == 1)
                {
                    SetAlpha(buttonStartRenderer, buttonStartRenderer.material.color.a + (dtm * 2));
                    
                    if(buttonStartRenderer.material.color.a >= 1.5f)
                    {
                        SetAlpha(buttonStartRenderer, 1.5f);
                        needFxState = 0;
                    }
                }
				
				// While no transition runs, the title is placed each frame at a random point
				// within 0.002 of its default position. This gives a jitter that never drifts.
				if(mainScreenTransitionScript.state == NONE)
				{
					Vector2 titleShake = UnityEngine.Random.insideUnitCircle * 0.002f;
					Vector3 titlePos = eGameTitleTransform.localPosition;
					titlePos.x = defaultGameTitlePos.x + titleShake.x;
					titlePos.y = defaultGameTitlePos.y + titleShake.y;
					eGameTitleTransform.localPosition = titlePos;
				}
                
                // Start fades the menu out. EXIT then waits for the start button's animation
                // before switching to stage select.
                if(tapped1 == true && mainScreenTransitionScript.state == NONE)
				{
                    buttonStartScript.Init(1);
                    
                    SetAlpha(buttonStartRenderer, 1);
					mainScreenTransitionScript.Init(ScreenTransition.START_FADE_OUT, 0, 2.5f, 0);
					
					loopSubState = EXIT_STATE;
                    loopNewState = STAGE_STATE;
				}
				
				else if(tapped2 == true && mainScreenTransitionScript.state == NONE)
				{
					// More games does not leave the menu. If the list is cached it is shown and
					// re-cached. Otherwise caching starts, and requestMoreApps makes
					// DidCacheMoreAppsEvent show the list when it is ready, or
					// DidFailToLoadMoreAppsEvent open the store instead.
					buttonMoreGamesScript.Init(0);
					
					if(requestMoreApps == false)
						requestMoreApps = true;
					
					if(devicePlatform == PLATFORM_ANDROID)
					{
                        if(!isSamsungAndroidMarket)
                        {
                            if(ChartBoostAndroid.hasCachedMoreApps() == false)
                                ChartBoostAndroid.cacheMoreApps();
                            
                            else
                            {
                                requestMoreApps = false;
                                
                                ChartBoostAndroid.showMoreApps();
                                ChartBoostAndroid.cacheMoreApps();
                            }
                        }
                        
                        else
                        {
                            // Without samsungExtraAds, this build skips ChartBoost and opens a
                            // store seller page directly.
                            if(!samsungExtraAds)
                                AndroidStoreFacade.OpenAndroidStore("samsungapps://SellerDetail/YOUR_SELLER_ID");
                            
                            else
                            {
                                if(ChartBoostAndroid.hasCachedMoreApps() == false)
                                    ChartBoostAndroid.cacheMoreApps();
                                
                                else
                                {
                                    requestMoreApps = false;
                                    
                                    ChartBoostAndroid.showMoreApps();
                                    ChartBoostAndroid.cacheMoreApps();
                                }
                            }
                        }
					}
					
					else if(devicePlatform == PLATFORM_IOS)
					{
					}
		 		}
				
				else if(tapped3 == true && mainScreenTransitionScript.state == NONE)
				{
					// Leaderboards open over the menu; the menu state does not change.
					buttonSocialGamingScript.Init(0);
					
					if(devicePlatform == PLATFORM_ANDROID)
					{
						SocialGaming.ShowLeaderboards();
					}
					
					else if(devicePlatform == PLATFORM_IOS)
					{
						SocialGaming.ShowLeaderboards();
					}
		 		}
		 		
				else if(tapped4 == true && mainScreenTransitionScript.state == NONE)
				{
					// Same pattern as Start, with the settings screen as the target.
					buttonCreditsScript.Init(0);
                    
					mainScreenTransitionScript.Init(ScreenTransition.START_FADE_OUT, 0, 2.5f, 0);
					
					loopSubState = EXIT_STATE;
                    loopNewState = CREDITS_STATE;
		 		}
				
				else if(tapped5 == true || (Input.GetKeyDown(KeyCode.Escape) && mainScreenTransitionScript.state == NONE))
				{
					// Handles Quit or Escape. On Android with ads on and network available, the
					// default build shows an AppBrain interstitial. Every other Android case asks
					// for confirmation with an alert whose "Quit" button AlertButtonClickedEvent
					// handles. Desktop quits at once.
					buttonQuitScript.Init(0);
					
					if(devicePlatform == PLATFORM_ANDROID)
                    {
						if(adsRemoved == false && Application.internetReachability != NetworkReachability.NotReachable)
						{
							if(!isSamsungAndroidMarket)
								AppLift.AppBrain.GetAds().ShowInterstitial(true);
                            
                            else EtceteraAndroid.showAlert("Quit Game", "Do you really want to quit?", "Quit", "Cancel");
                        }
                        
                        else EtceteraAndroid.showAlert("Quit Game", "Do you really want to quit?", "Quit", "Cancel");
                    }
					
					else if(devicePlatform == PLATFORM_IOS)
                    {
                    }
					
					else if(devicePlatform == PLATFORM_DESKTOP)
						Application.Quit();
				}
            }
            
            else if(loopSubState == EXIT_STATE)
            {
                // Waits until the pressed button's animation is back to RELEASED before switching,
                // so the new screen's ENTER never runs while the old button still animates.
                if(loopNewState == STAGE_STATE && buttonStartScript.state == ButtonStandardHandler.RELEASED)
                {
                    loopMainState = STAGE_STATE;
                    loopSubState = ENTER_STATE;
                    loopPrevState = MAIN_STATE;
                    loopNewState = NONE;
                }
                
                else if(loopNewState == CREDITS_STATE && buttonCreditsScript.state == ButtonStandardHandler.RELEASED)
                {
                    loopMainState = CREDITS_STATE;
                    loopSubState = ENTER_STATE;
                    loopPrevState = MAIN_STATE;
                    loopNewState = NONE;
                }
            }
        }
		
		//CREDITS STATE/////////////////////////////////////////////
        else if(loopMainState == CREDITS_STATE)
        {
            // Settings screen entry. ActivateUI shows its buttons and sets each off marker from
            // the saved flags, then the screen fades in.
            if(loopSubState == ENTER_STATE)
            {
                ActivateUI();
                
                creditsScreenTransitionScript.Init(ScreenTransition.START_FADE_IN, 1, 5, 1);
                
                loopSubState = UPDATE_STATE;
            }
            
            else if(loopSubState == UPDATE_STATE)
            {
                // Back or Escape returns to the main menu once the settings fade-out and the Back
                // animation have finished.
                if((tapped7 == true || Input.GetKeyDown(KeyCode.Escape)) && creditsScreenTransitionScript.state == ScreenTransition.NONE)
                {
                    buttonBack01Script.Init(0);
                    
                    creditsScreenTransitionScript.Init(ScreenTransition.START_FADE_OUT, 0, 2.5f, 0);
                    
                    loopSubState = EXIT_STATE;
                    loopNewState = MAIN_STATE;
                }
				
				else if(tapped12 == true && creditsScreenTransitionScript.state == ScreenTransition.NONE)
				{
					// Tutorial toggle. Turning it off writes 2 to every page entry; turning it on
					// writes 0 to every entry, so all pages will show again. Each entry and the
					// flag are saved immediately.
					buttonHowToOnScript.Init(0);
                    
					if(enableHowToPlay == 1)
					{
						enableHowToPlay = 0;
						buttonHowToOffRenderer.gameObject.SetActive(true);
						
                        for(int i = 0; i < howToTextsNeededList.Length; i++)
                        {
                            howToTextsNeededList[i] = 2;
                            PlayerPrefs.SetInt("howTo"+ i + "-show", howToTextsNeededList[i]);
                        }
					}
					
					else
					{
						enableHowToPlay = 1;
						buttonHowToOffRenderer.gameObject.SetActive(false);
						
                        for(int i = 0; i < howToTextsNeededList.Length; i++)
                        {
                            howToTextsNeededList[i] = 0;
                            PlayerPrefs.SetInt("howTo"+ i + "-show", howToTextsNeededList[i]);
                        }
					}
					
					PlayerPrefs.SetInt("howToOn", enableHowToPlay);
				}
				
				else if(tapped13 == true && creditsScreenTransitionScript.state == ScreenTransition.NONE)
				{
					// The music toggle also stops or restarts the menu music at once.
					buttonMusicOnScript.Init(0);
					
					if(enableMusic == 1)
					{
						enableMusic = 0;
						buttonMusicOffRenderer.gameObject.SetActive(true);
						
						AudioManager.StopMusic();
					}
					
					else
					{
						enableMusic = 1;
						buttonMusicOffRenderer.gameObject.SetActive(false);
						
						AudioManager.PlayMusic(AudioManager.MENU_MUSIC);
					}
					
					PlayerPrefs.SetInt("musicOn", enableMusic);
				}
				
				else if(tapped14 == true && creditsScreenTransitionScript.state == ScreenTransition.NONE)
				{
					// The sound toggle only changes and saves the flag and its off marker.
					buttonSoundOnScript.Init(0);
					
					if(enableSound == 1)
					{
						enableSound = 0;
						buttonSoundOffRenderer.gameObject.SetActive(true);
					}
					
					else
					{
						enableSound = 1;
						buttonSoundOffRenderer.gameObject.SetActive(false);
					}
					
					PlayerPrefs.SetInt("soundOn", enableSound);
				}
				
				else if(tapped11 == true && creditsScreenTransitionScript.state == ScreenTransition.NONE)
				{
					// Android asks first and clears in AlertButtonClickedEvent when "Clear" is
					// pressed. Desktop clears at once.
					buttonClearDataScript.Init(0);
					
					if(devicePlatform == PLATFORM_ANDROID)
					{
						EtceteraAndroid.showAlert("Clear Data", "Do you really want to clear all the game's data?", "Clear", "No");
					}
					
					else if(devicePlatform == PLATFORM_IOS)
					{
					}
					
					else if(devicePlatform == PLATFORM_DESKTOP)
					{
						ClearUserData();
					}
				}
            }
            
            else if(loopSubState == EXIT_STATE)
            {
                if(loopNewState == MAIN_STATE && buttonBack01Script.state == ButtonStandardHandler.RELEASED)
                {
                    loopMainState = MAIN_STATE;
                    loopSubState = ENTER_STATE;
                    loopPrevState = CREDITS_STATE;
                    loopNewState = NONE;
                }
            }
        }
		
		//STAGE SELECT STATE/////////////////////////////////////////////
        else if(loopMainState == STAGE_STATE)
        {
            // Stage select entry. UpdateStagesUI refreshes the advanced-mode texture and the coin
            // labels before the fade-in.
            if(loopSubState == ENTER_STATE)
            {
                ActivateUI();
                UpdateStagesUI();
                
                stagesScreenTransitionScript.Init(ScreenTransition.START_FADE_IN, 1, 5, 1);
                
                loopSubState = UPDATE_STATE;
            }
            
            else if(loopSubState == UPDATE_STATE)
            {
                // Pulses the remove-ads button's scale by up to ±0.3 × BALOON_BTN_MAX_SCALE around
                // its default. On a 16:9 screen that is about ±0.12 around 5.5.
                angleRot1 += dtm;
                float sinusoid = Mathf.Sin(angleRot1 * 6) * (BALOON_BTN_MAX_SCALE * 0.3f);
                buttonRemoveAdsTransform.localScale = defaultRemoveAdsButtonScale + new Vector3(sinusoid, sinusoid, 0);
				
				// Shows, and on Android announces, coin changes made by reward or purchase
				// callbacks.
				UpdateCoinsEarned();
                
                if((tapped7 == true || Input.GetKeyDown(KeyCode.Escape)) && stagesScreenTransitionScript.state == ScreenTransition.NONE)
                {
                    buttonBack02Script.Init(0);
                    
                    stagesScreenTransitionScript.Init(ScreenTransition.START_FADE_OUT, 0, 2.5f, 0);
                    
                    loopSubState = EXIT_STATE;
                    loopNewState = MAIN_STATE;
                }

                else if(tapped20 == true && stagesScreenTransitionScript.state == ScreenTransition.NONE)
                {
                    // Acts only while ads are on. Android offers removal through a "Remove Now!"
                    // alert when 40000 coins are available; otherwise it explains the cost.
                    // Desktop removes ads at once when the player can afford it.
                    if(adsRemoved == false)
                    {
                        buttonRemoveAdsScript.Init(0);

                        if(devicePlatform == PLATFORM_ANDROID)
                        {
                            if(availableCoins >= REMOVE_ADS_COST)
                                EtceteraAndroid.showAlert("Remove All Ads", "You can remove all Ads from the game!", "Remove Now!", "Cancel");
                            
                            else EtceteraAndroid.showAlert("Remove All Ads", "Earn " + REMOVE_ADS_COST + " coins to remove all Ads from the game.", "Ok");
                        }
						
						else if(devicePlatform == PLATFORM_IOS)
						{
						}

                        else if(devicePlatform == PLATFORM_DESKTOP)
                        {
                            if(availableCoins >= REMOVE_ADS_COST)
                                UnlockItem(REMOVE_ADS_REQUEST, true);
                        }
                    }
                }
                
                else if(tapped16 == true && stagesScreenTransitionScript.state == ScreenTransition.NONE)
				{
                    // Beginner mode needs no unlock. Unlike the other exits this one starts no
                    // screen fade; EXIT covers the screen with the black overlay instead.
                    buttonStage01Script.Init(0);

                    StageHandler.stageMode = StageHandler.STAGE_BEGINNER_MODE;

                    loopSubState = EXIT_STATE;
                    loopNewState = PLAY_STATE;
				}
                
                else if(tapped17 == true && stagesScreenTransitionScript.state == ScreenTransition.NONE)
                {
                    buttonStage02Script.Init(0);

                    // Advanced mode plays once unlocked. Otherwise Android offers the unlock
                    // through an "Unlock Now!" alert when the player can afford it, and desktop
                    // unlocks at once.
                    if(stage02UnlockState > 0)
                    {
                        StageHandler.stageMode = StageHandler.STAGE_ADVANCED_MODE;

                        loopSubState = EXIT_STATE;
                        loopNewState = PLAY_STATE;
                    }
                    
                    else
                    {
                        if(devicePlatform == PLATFORM_ANDROID)
                        {
                            if(availableCoins >= UNLOCK_STAGE_02_COST)
                                EtceteraAndroid.showAlert("Advanced Mode", "You can unlock Advanced Mode!", "Unlock Now!", "Cancel");
                            
                            else EtceteraAndroid.showAlert("Advanced Mode", "Earn " + UNLOCK_STAGE_02_COST + " coins to unlock this mode.", "Ok");
                        }
						
						else if(devicePlatform == PLATFORM_IOS)
						{
						}

                        else if(devicePlatform == PLATFORM_DESKTOP)
                        {
                            if(availableCoins >= UNLOCK_STAGE_02_COST)
                                UnlockItem(UNLOCK_STAGE_02_REQUEST, true);
                        }
                    }
                }
				
				else if(tapped18 == true && stagesScreenTransitionScript.state == ScreenTransition.NONE)
				{
					// Leaves for the item shop through the usual fade-out and button wait.
					buttonShopScript.Init(0);
                    
                    stagesScreenTransitionScript.Init(ScreenTransition.START_FADE_OUT, 0, 2.5f, 0);
                    
                    loopSubState = EXIT_STATE;
                    loopNewState = SHOP_ITEMS_STATE;
				}
                
                else if(tapped19 == true && stagesScreenTransitionScript.state == ScreenTransition.NONE)
                {
                    // Offers an AdColony reward video. The coins arrive in OnV4VCResult.
                    buttonFreeCoinsScript.Init(0);
					
					AdColony.OfferV4VC(false);
                }
            }
            
            else if(loopSubState == EXIT_STATE)
            {
                // Each target switches only after its own button has finished animating.
                if(loopNewState == MAIN_STATE && buttonBack02Script.state == ButtonStandardHandler.RELEASED)
                {
                    loopMainState = MAIN_STATE;
                    loopSubState = ENTER_STATE;
                    loopPrevState = STAGE_STATE;
                    loopNewState = NONE;
                }
                
                else if(loopNewState == SHOP_ITEMS_STATE && buttonShopScript.state == ButtonStandardHandler.RELEASED)
                {
                    loopMainState = SHOP_ITEMS_STATE;
                    loopSubState = ENTER_STATE;
                    loopPrevState = STAGE_STATE;
                    loopNewState = NONE;
                }
                
                else if(loopNewState == PLAY_STATE)
                {
                    // Waits for whichever stage button was pressed to finish its animation, using
                    // stageMode to know which one.
                    if((StageHandler.stageMode == StageHandler.STAGE_BEGINNER_MODE && buttonStage01Script.state == ButtonStandardHandler.RELEASED) ||
                        (StageHandler.stageMode == StageHandler.STAGE_ADVANCED_MODE && buttonStage02Script.state == ButtonStandardHandler.RELEASED))
                    {
                        // Alpha is exactly 0 only on the first frame of this fade. On that frame
                        // the music stops, the loading text appears and the stage screen's coin
                        // display is hidden.
                        if(bgBlackRenderer.material.color.a == 0)
                        {
                            AudioManager.StopMusic();
                            
                            textLoading.gameObject.SetActive(true);
                            textLoading.renderer.enabled = true;
                            
                            eCoin01Renderer.gameObject.SetActive(false);
                            textCoinsAvailable01.gameObject.SetActive(false);
                        }
                        
                        // Fades to black at 1 per second.
                        SetAlpha(bgBlackRenderer, bgBlackRenderer.material.color.a + dtm);
                        
                        if(bgBlackRenderer.material.color.a >= 1)
                        {
                            SetAlpha(bgBlackRenderer, 1);
							
							// At full black the menu textures are released and collected before
							// the in-game set is loaded, so the two sets are never both
							// referenced.
							UnloadMenuAssets();
							CleanUp();
							
							LoadInGameAssets();
							
							if(devicePlatform == PLATFORM_IOS || devicePlatform == PLATFORM_ANDROID)
							{
								// Each play session starts with fresh interstitial pacing on
								// mobile.
								interstitialShowInterval = 0;
                        		interstitialTimer = -1;
							}
							
							// Shows the banner during loading. Play ENTER hides it again after 10
							// seconds.
							if(adsRemoved == false) StartCoroutine(ShowBannerAd(true, 0));
							
                            if(devicePlatform == PLATFORM_ANDROID && !isSamsungAndroidMarket)
                                SocialGaming.CheckConnectionToGooglePlus();
							
							// Play ENTER sees stageState NONE on a fresh start and initializes the
							// stage.
							loopMainState = PLAY_STATE;
							loopSubState = ENTER_STATE;
							loopPrevState = STAGE_STATE;
							loopNewState = NONE;
                        }
                    }
                }
            }
        }
		
		//SHOP ITEMS STATE/////////////////////////////////////////////
        else if(loopMainState == SHOP_ITEMS_STATE)
        {
            // Item shop entry. UpdateShopUI writes the prices, level lights and consumable counts
            // before the fade-in.
            if(loopSubState == ENTER_STATE)
            {
                ActivateUI();
                UpdateShopUI();
                
                shopItemsScreenTransitionScript.Init(ScreenTransition.START_FADE_IN, 1, 5, 1);
                
                loopSubState = UPDATE_STATE;
            }
            
            else if(loopSubState == UPDATE_STATE)
            {
                // Same pulse as the remove-ads button, with a swing of ±0.25 ×
                // BALOON_BTN_MAX_SCALE on the buy-coins button.
                angleRot1 += dtm;
                float sinusoid = Mathf.Sin(angleRot1 * 6) * (BALOON_BTN_MAX_SCALE * 0.25f);
                buttonBuyCoinsTransform.localScale = defaultBuyCoinsButtonScale + new Vector3(sinusoid, sinusoid, 0);
				
				UpdateCoinsEarned();
                
                // Back or Escape returns to stage select.
                if((tapped7 == true || Input.GetKeyDown(KeyCode.Escape)) && shopItemsScreenTransitionScript.state == ScreenTransition.NONE)
                {
                    buttonBack03Script.Init(0);
                    
                    shopItemsScreenTransitionScript.Init(ScreenTransition.START_FADE_OUT, 0, 2.5f, 0);
                    
                    loopSubState = EXIT_STATE;
                    loopNewState = STAGE_STATE;
                }
				
				else if(tapped22 == true && shopItemsScreenTransitionScript.state == ScreenTransition.NONE)
				{
					// The first upgrade ignores taps at level 6. Its price is the per-level cost
					// times the current level: at level 3 that is 250 × 3 = 750 coins, and buying
					// all five levels costs 250 × (1 + 2 + 3 + 4 + 5) = 3750.
					if(coinsFrequencyLevel < MAX_POW_LEVEL)
					{
						buttonItemPurchase01Script.Init(0);
						
						if(availableCoins >= COINS_FREQ_UP_COST * coinsFrequencyLevel)
                        {
                            if(devicePlatform == PLATFORM_ANDROID || devicePlatform == PLATFORM_IOS)
                            {
                                // On mobile the same amount is also spent on the Tapjoy balance.
                                // This call must come before UnlockItem, because the price is
                                // computed again here and UnlockItem raises the level; afterwards
                                // it would be the next level's price.
                                TapjoyPlugin.SpendTapPoints(COINS_FREQ_UP_COST * coinsFrequencyLevel);
                                UnlockItem(COINS_FREQ_UP_REQUEST, true);
                            }
                            
                            else if(devicePlatform == PLATFORM_DESKTOP)
                                UnlockItem(COINS_FREQ_UP_REQUEST, true);
                        }
						
						else
                        {
                            if(devicePlatform == PLATFORM_ANDROID)
							{
                                // This alert's "Get Coins!" button is handled by
                                // AlertButtonClickedEvent, which moves to the coin shop.
                                if(!isSamsungAndroidMarket)
                                    EtceteraAndroid.showAlert("Need more Coins?", "Earn " + (COINS_FREQ_UP_COST * coinsFrequencyLevel) + " coins to upgrade.", "Ok", "Get Coins!");

                                else EtceteraAndroid.showAlert("Not enough Coins", "Earn " + (COINS_FREQ_UP_COST * coinsFrequencyLevel) + " coins to upgrade.", "Ok");
							}
							
							else if(devicePlatform == PLATFORM_IOS)
							{
							}
						}
					}
				}
				
				else if(tapped23 == true && shopItemsScreenTransitionScript.state == ScreenTransition.NONE)
				{
					// Same flow as the first upgrade, at 750 coins per level.
					if(starsFrequencyLevel < MAX_POW_LEVEL)
					{
						buttonItemPurchase02Script.Init(0);
						
						if(availableCoins >= STARS_FREQ_UP_COST * starsFrequencyLevel)
                        {
                            if(devicePlatform == PLATFORM_ANDROID || devicePlatform == PLATFORM_IOS)
                            {
                                TapjoyPlugin.SpendTapPoints(STARS_FREQ_UP_COST * starsFrequencyLevel);
                                UnlockItem(STARS_FREQ_UP_REQUEST, true);
                            }
                            
                            else if(devicePlatform == PLATFORM_DESKTOP)
                                UnlockItem(STARS_FREQ_UP_REQUEST, true);
                        }
						
						else
                        {
                            if(devicePlatform == PLATFORM_ANDROID)
							{
                                if(!isSamsungAndroidMarket)
                                    EtceteraAndroid.showAlert("Need more Coins?", "Earn " + (STARS_FREQ_UP_COST * starsFrequencyLevel) + " coins to upgrade.", "Ok", "Get Coins!");

                                else EtceteraAndroid.showAlert("Not enough Coins", "Earn " + (STARS_FREQ_UP_COST * starsFrequencyLevel) + " coins to upgrade.", "Ok");
							}
							
							else if(devicePlatform == PLATFORM_IOS)
							{
							}
						}
					}
				}
				
				else if(tapped24 == true && shopItemsScreenTransitionScript.state == ScreenTransition.NONE)
				{
					// Same flow, at 750 coins per level.
					if(magnetDurationLevel < MAX_POW_LEVEL)
					{
						buttonItemPurchase03Script.Init(0);
						
						if(availableCoins >= MAGNET_DURATION_UP_COST * magnetDurationLevel)
                        {
                            if(devicePlatform == PLATFORM_ANDROID || devicePlatform == PLATFORM_IOS)
                            {
                                TapjoyPlugin.SpendTapPoints(MAGNET_DURATION_UP_COST * magnetDurationLevel);
                                UnlockItem(MAGNET_DURATION_UP_REQUEST, true);
                            }
                            
                            else if(devicePlatform == PLATFORM_DESKTOP)
                                UnlockItem(MAGNET_DURATION_UP_REQUEST, true);
                        }
						
						else
                        {
                            if(devicePlatform == PLATFORM_ANDROID)
							{
                                if(!isSamsungAndroidMarket)
                                    EtceteraAndroid.showAlert("Need more Coins?", "Earn " + (MAGNET_DURATION_UP_COST * magnetDurationLevel) + " coins to upgrade.", "Ok", "Get Coins!");

                                else EtceteraAndroid.showAlert("Not enough Coins", "Earn " + (MAGNET_DURATION_UP_COST * magnetDurationLevel) + " coins to upgrade.", "Ok");
							}
							
							else if(devicePlatform == PLATFORM_IOS)
							{
							}
						}
					}
				}
				
				else if(tapped25 == true && shopItemsScreenTransitionScript.state == ScreenTransition.NONE)
				{
					// Same flow, at 1250 coins per level.
					if(invincibilityDurationLevel < MAX_POW_LEVEL)
					{
						buttonItemPurchase04Script.Init(0);
						
						if(availableCoins >= INVINCIBILITY_DURATION_UP_COST * invincibilityDurationLevel)
                        {
                            if(devicePlatform == PLATFORM_ANDROID || devicePlatform == PLATFORM_IOS)
                            {
                                TapjoyPlugin.SpendTapPoints(INVINCIBILITY_DURATION_UP_COST * invincibilityDurationLevel);
                                UnlockItem(INVINCIBILITY_DURATION_UP_REQUEST, true);
                            }
                            
                            else if(devicePlatform == PLATFORM_DESKTOP)
                                UnlockItem(INVINCIBILITY_DURATION_UP_REQUEST, true);
                        }
						
						else
                        {
                            if(devicePlatform == PLATFORM_ANDROID)
							{
                                if(!isSamsungAndroidMarket)
                                    EtceteraAndroid.showAlert("Need more Coins?", "Earn " + (INVINCIBILITY_DURATION_UP_COST * invincibilityDurationLevel) + " coins to upgrade.", "Ok", "Get Coins!");

                                else EtceteraAndroid.showAlert("Not enough Coins", "Earn " + (INVINCIBILITY_DURATION_UP_COST * invincibilityDurationLevel) + " coins to upgrade.", "Ok");
							}
							
							else if(devicePlatform == PLATFORM_IOS)
							{
							}
						}
					}
				}
                
                else if(tapped26 == true && shopItemsScreenTransitionScript.state == ScreenTransition.NONE)
                {
                    // Life-ups can be bought only while fewer than 9 are owned, so the count tops
                    // out at 9.
                    if(lifeCount < 9)
                    {
                        buttonItemPurchase05Script.Init(0);
                        
                        if(availableCoins >= LIFE_UP_COST)
                        {
                            if(devicePlatform == PLATFORM_ANDROID || devicePlatform == PLATFORM_IOS)
                            {
                                // The price is flat, so the order of UnlockItem and the Tapjoy
                                // spend does not change the amount.
                                UnlockItem(LIFE_UP_REQUEST, true);
                                TapjoyPlugin.SpendTapPoints(LIFE_UP_COST);
                            }
                            
                            else if(devicePlatform == PLATFORM_DESKTOP)
                                UnlockItem(LIFE_UP_REQUEST, true);
                        }
                        
                        else
                        {
                            if(devicePlatform == PLATFORM_ANDROID)
							{
                                if(!isSamsungAndroidMarket)
                                    EtceteraAndroid.showAlert("Need more Coins?", "Earn " + LIFE_UP_COST + " coins to upgrade.", "Ok", "Get Coins!");

                                else EtceteraAndroid.showAlert("Not enough Coins", "Earn " + LIFE_UP_COST + " coins to upgrade.", "Ok");
							}
							
							else if(devicePlatform == PLATFORM_IOS)
							{
							}
                        }
                    }
                }
                
                else if(tapped27 == true && shopItemsScreenTransitionScript.state == ScreenTransition.NONE)
                {
                    // Same cap of 9 and the same flat-price flow, at 200 coins per avoid-cop item.
                    if(avoidCopCount < 9)
                    {
                        buttonItemPurchase06Script.Init(0);
                        
                        if(availableCoins >= AVOID_COP_UP_COST)
                        {
                            if(devicePlatform == PLATFORM_ANDROID || devicePlatform == PLATFORM_IOS)
                            {
                                UnlockItem(AVOID_COP_UP_REQUEST, true);
                                TapjoyPlugin.SpendTapPoints(AVOID_COP_UP_COST);
                            }
                            
                            else if(devicePlatform == PLATFORM_DESKTOP)
                                UnlockItem(AVOID_COP_UP_REQUEST, true);
                        }
                        
                        else
                        {
							if(devicePlatform == PLATFORM_ANDROID)
							{
                                if(!isSamsungAndroidMarket)
                                    EtceteraAndroid.showAlert("Need more Coins?", "Earn " + AVOID_COP_UP_COST + " coins to upgrade.", "Ok", "Get Coins!");

                                else EtceteraAndroid.showAlert("Not enough Coins", "Earn " + AVOID_COP_UP_COST + " coins to upgrade.", "Ok");
							}
							
							else if(devicePlatform == PLATFORM_IOS)
							{
							}
                        }
                    }
                }
				
				else if(tapped21 == true && shopItemsScreenTransitionScript.state == ScreenTransition.NONE)
				{
					// Moves on to the coin shop through the usual fade-out and button wait.
					buttonBuyCoinsScript.Init(0);
                    
                    shopItemsScreenTransitionScript.Init(ScreenTransition.START_FADE_OUT, 0, 2.5f, 0);
                    
                    loopSubState = EXIT_STATE;
                    loopNewState = SHOP_COINS_STATE;
				}
            }
            
            else if(loopSubState == EXIT_STATE)
            {
                // Each target switches only after its own button has finished animating.
                if(loopNewState == STAGE_STATE && buttonBack03Script.state == ButtonStandardHandler.RELEASED)
                {
                    loopMainState = STAGE_STATE;
                    loopSubState = ENTER_STATE;
                    loopPrevState = SHOP_ITEMS_STATE;
                    loopNewState = NONE;
                }
                
                else if(loopNewState == SHOP_COINS_STATE && buttonBuyCoinsScript.state == ButtonStandardHandler.RELEASED)
                {
                    loopMainState = SHOP_COINS_STATE;
                    loopSubState = ENTER_STATE;
                    loopPrevState = SHOP_ITEMS_STATE;
                    loopNewState = NONE;
                }
            }
        }
		
		//SHOP COINS STATE/////////////////////////////////////////////
        else if(loopMainState == SHOP_COINS_STATE)
        {
            // Coin shop entry.
            if(loopSubState == ENTER_STATE)
            {
                ActivateUI();
                
                shopCoinsScreenTransitionScript.Init(ScreenTransition.START_FADE_IN, 1, 5, 1);
                
                loopSubState = UPDATE_STATE;
            }
            
            else if(loopSubState == UPDATE_STATE)
            {
                // Shows new coins as soon as a purchase is credited.
                UpdateCoinsEarned();
                
                if((tapped7 == true || Input.GetKeyDown(KeyCode.Escape)) && shopCoinsScreenTransitionScript.state == ScreenTransition.NONE)
                {
                    buttonBack04Script.Init(0);
                    
                    shopCoinsScreenTransitionScript.Init(ScreenTransition.START_FADE_OUT, 0, 2.5f, 0);
                    
                    loopSubState = EXIT_STATE;
                    loopNewState = SHOP_ITEMS_STATE;
                }
                
                else if(tapped28 == true && shopCoinsScreenTransitionScript.state == ScreenTransition.NONE)
                {
                    // Coin pack 1. On Android the purchase goes through billing, and the coins are
                    // credited later, by CompletePurchase once the purchase is consumed. Desktop
                    // adds the pack's coins to the in-memory balance at once.
                    buttonCoinsPurchase01Script.Init(0);
                    
                    if(devicePlatform == PLATFORM_ANDROID)
                    {
                        if(isInAppBillingSupported == true)
                            GoogleIAB.purchaseProduct("dmracing_buy.coins.01");
                        
                        else EtceteraAndroid.showAlert("Service Unavailable", "In App Billing is not available on this Android device. Update your device or the Google Play App.", "Ok");
                    }
                    
					else if(devicePlatform == PLATFORM_IOS)
					{
					}

                    else if(devicePlatform == PLATFORM_DESKTOP)
                        availableCoins += 5000;
                }
                
                else if(tapped29 == true && shopCoinsScreenTransitionScript.state == ScreenTransition.NONE)
                {
                    // The same flow for the other packs: 15000, 40000, 100000 and 250000 coins.
                    buttonCoinsPurchase02Script.Init(0);
                    
                    if(devicePlatform == PLATFORM_ANDROID)
                    {
                        if(isInAppBillingSupported == true)
                            GoogleIAB.purchaseProduct("dmracing_buy.coins.02");

                        else EtceteraAndroid.showAlert("Service Unavailable", "In App Billing is not available on this Android device. Update your device or the Google Play App.", "Ok");
                    }
                    
					else if(devicePlatform == PLATFORM_IOS)
					{
					}

                    else if(devicePlatform == PLATFORM_DESKTOP)
                        availableCoins += 15000;
                }
                
                else if(tapped30 == true && shopCoinsScreenTransitionScript.state == ScreenTransition.NONE)
                {
                    buttonCoinsPurchase03Script.Init(0);
                    
                    if(devicePlatform == PLATFORM_ANDROID)
                    {
                        if(isInAppBillingSupported == true)
                            GoogleIAB.purchaseProduct("dmracing_buy.coins.03");

                        else EtceteraAndroid.showAlert("Service Unavailable", "In App Billing is not available on this Android device. Update your device or the Google Play App.", "Ok");
                    }
                    
					else if(devicePlatform == PLATFORM_IOS)
					{
					}

                    else if(devicePlatform == PLATFORM_DESKTOP)
                        availableCoins += 40000;
                }
                
                else if(tapped31 == true && shopCoinsScreenTransitionScript.state == ScreenTransition.NONE)
                {
                    buttonCoinsPurchase04Script.Init(0);
                    
                    if(devicePlatform == PLATFORM_ANDROID)
                    {
                        if(isInAppBillingSupported == true)
                            GoogleIAB.purchaseProduct("dmracing_buy.coins.04");

                        else EtceteraAndroid.showAlert("Service Unavailable", "In App Billing is not available on this Android device. Update your device or the Google Play App.", "Ok");
                    }
                    
					else if(devicePlatform == PLATFORM_IOS)
					{
					}

                    else if(devicePlatform == PLATFORM_DESKTOP)
                        availableCoins += 100000;
                }
                
                else if(tapped32 == true && shopCoinsScreenTransitionScript.state == ScreenTransition.NONE)
                {
                    buttonCoinsPurchase05Script.Init(0);
                    
                    if(devicePlatform == PLATFORM_ANDROID)
                    {
                        if(isInAppBillingSupported == true)
                            GoogleIAB.purchaseProduct("dmracing_buy.coins.05");

                        else EtceteraAndroid.showAlert("Service Unavailable", "In App Billing is not available on this Android device. Update your device or the Google Play App.", "Ok");
                    }
                    
					else if(devicePlatform == PLATFORM_IOS)
					{
					}

                    else if(devicePlatform == PLATFORM_DESKTOP)
                        availableCoins += 250000;
                }
            }
            
            else if(loopSubState == EXIT_STATE)
            {
                if(loopNewState == SHOP_ITEMS_STATE && buttonBack04Script.state == ButtonStandardHandler.RELEASED)
                {
                    loopMainState = SHOP_ITEMS_STATE;
                    loopSubState = ENTER_STATE;
                    loopPrevState = SHOP_COINS_STATE;
                    loopNewState = NONE;
                }
            }
        }
        
		//PLAY STATE/////////////////////////////////////////////
        else if(loopMainState == PLAY_STATE)
        {
            // Play entry. StageHandler.stageState separates a fresh start (NONE) from a return to
            // a running stage (UPDATING, after pause or retry). In any other stage state this
            // block does nothing, and ENTER is tried again next frame.
            if(loopSubState == ENTER_STATE)
            {
                if(StageHandler.stageState == StageHandler.NONE)
                {
                    ActivateUI();
					
					// The stage sets itself up as a coroutine over the following frames, while
					// UPDATE fades in the screen.
					StartCoroutine(stageScript.Init());
					
					needInGameFadeIn = true;
                    
                    textLoading.gameObject.SetActive(false);
                    textLoading.renderer.enabled = false;
                    
					// Fills the HUD counters once. After that, the score label is rewritten only
					// when ScoreHandler's current score differs from its last score.
					textPlayScore.text = "" + ScoreHandler.currentScore;
					textLifeUpCount.text = "x " + lifeCount;
					textAvoidCopCount.text = "x " + avoidCopCount;
					
					// No life-up countdown yet; it starts when the stage asks for the life-up
					// button.
					timer2 = -1;
					
                    // Only a start from stage select changes the music; a resume from pause
                    // restarts it below.
                    if(loopPrevState == STAGE_STATE)
                        AudioManager.PlayMusic(AudioManager.INGAME_MUSIC);
                    
					// Keeps the device awake during play. Every exit from play restores the system
					// setting.
					if(devicePlatform == PLATFORM_IOS || devicePlatform == PLATFORM_ANDROID)
						Screen.sleepTimeout = SleepTimeout.NeverSleep;
					
                    // Hides the loading banner after 10 seconds, unless the main state has changed
                    // by then.
                    if(adsRemoved == false) StartCoroutine(ShowBannerAd(false, 10));
					
                    loopSubState = UPDATE_STATE;
                }
                
                else if(StageHandler.stageState == StageHandler.UPDATING)
                {
                    // Return to a running stage, after pause or retry.
                    ActivateUI();
					
					needInGameFadeIn = true;

					textPlayScore.text = "" + ScoreHandler.currentScore;
					textLifeUpCount.text = "x " + lifeCount;
					textAvoidCopCount.text = "x " + avoidCopCount;
					
                    // Retry keeps the stage and only places a new player.
                    if(loopPrevState == GAMEOVER_STATE)
                        stageScript.CreatePlayer();
                    
                    // The music was paused when the pause screen opened.
                    if(loopPrevState == PAUSE_STATE)
                        AudioManager.PlayMusic(AudioManager.INGAME_MUSIC);
                    
					if(devicePlatform == PLATFORM_IOS || devicePlatform == PLATFORM_ANDROID)
						Screen.sleepTimeout = SleepTimeout.NeverSleep;
					
                    // Hides the pause or game-over banner after 1 second.
                    if(adsRemoved == false) StartCoroutine(ShowBannerAd(false, 1));
                    
                    loopSubState = UPDATE_STATE;
                }
            }
            
            else if(loopSubState == UPDATE_STATE)
            {
                // UPDATE reacts only while the stage is initializing, waiting or updating.
                if(StageHandler.stageState == StageHandler.INITIALIZING || StageHandler.stageState == StageHandler.WAITING || StageHandler.stageState == StageHandler.UPDATING)
				{
					// The fade-in comes first: nothing else in play is handled until the overlay
					// has gone from 1 to 0 at 2 per second, which takes half a second.
					if(needInGameFadeIn == true)
					{
						SetAlpha(bgBlackRenderer, bgBlackRenderer.material.color.a - (dtm * 2f));
						
						if(bgBlackRenderer.material.color.a <= 0)
						{
							needInGameFadeIn = false;
							
							// The overlay renderer is switched off once clear. Pause, tutorial
							// pages and game over switch it back on at 0.5.
							bgBlackRenderer.enabled = false;
							SetAlpha(bgBlackRenderer, 0);
						}
					}
					
					else if(needGameOverState == true && StageHandler.stageState == StageHandler.UPDATING)
					{
						// Game over takes priority over a pending pause request, which is dropped.
						gameInPause = true;

                        if(needGamePauseState == true)
                            needGamePauseState = false;
						
                        loopSubState = EXIT_STATE;
                        loopNewState = GAMEOVER_STATE;
					}
					
					else
					{
                        // A pause can come from the pause button, Escape, or a pending request
                        // such as one from OnApplicationPause. It is taken only while the stage is
                        // updating, no tutorial page is open and the player has not died.
                        // Otherwise the request flag stays set and is tried again next frame.
                        if(needGamePauseState == true || tapped8 == true || Input.GetKeyDown(KeyCode.Escape))
                        {
                            if(StageHandler.stageState == StageHandler.UPDATING && currentHowToPlayState == -1 && PlayerHandler.causeOfDeath == PlayerHandler.NONE)
                            {
                                buttonPauseScript.Init(0);
                                
                                gameInPause = true;

                                // Stays set while the pause screen is up. It is cleared when play
                                // resumes or the player leaves for the menu.
                                if(needGamePauseState == false)
                                    needGamePauseState = true;

                                AudioManager.PauseMusic();

                                loopSubState = EXIT_STATE;
                                loopNewState = PAUSE_STATE;
                                
                                // Ends this frame's work so no HUD logic runs after the switch to
                                // EXIT.
                                return;
                            }
                        }
						
						// Second step of resuming from a tutorial page. Once the resume button's
						// animation ends, the tutorial manager is asked to close the page. If it
						// returns true, the game continues; if it returns false, only
						// currentHowToPlayState goes back to -1.
						if(currentHowToPlayState == 1)
						{
							if(buttonResume02Script.state == ButtonStandardHandler.RELEASED)
                            {
                                if(howToManagerScript.Clear() == true)
                                {
                                    gameInPause = false;
                                    
                                    currentHowToPlayState = -1;
                                    
                                    buttonResume02Renderer.gameObject.SetActive(false);                    
                                    buttonPauseRenderer.gameObject.SetActive(true);

                                    // If a tutorial page interrupted the life-up offer and a life
                                    // is in stock, the offer is shown again with timer2 at 3, so
                                    // it stays for the remaining 3 of its 6 seconds.
                                    if(lifeCount > 0 && PlayerHandler.enableLifeUp == false)
                                    {
                                        timer2 = 3;
                                        
                                        buttonLifeUpInGameRenderer.gameObject.SetActive(true);
                                        textLifeUpCount.gameObject.SetActive(true);
                                        textLifeUpMsg.gameObject.SetActive(true);
                                    }
                                    
                                    bgBlackRenderer.enabled = false;
                                    SetAlpha(bgBlackRenderer, 0);
                                }
                                
                                else currentHowToPlayState = -1;
                            }
						}
						
						else
						{
							// First step of resuming from a tutorial page: start the button
							// animation, then wait for it in the branch above.
							if(tapped6 == true)
							{
                                buttonResume02Script.Init(0);

                                currentHowToPlayState = 1;
							}
							
							else if(needHowToPlayPause == true && PlayerHandler.causeOfDeath == PlayerHandler.NONE)
							{
								// Opens a tutorial page requested by the stage, unless the player
								// has died. The game halts, the pause button is swapped for the
								// resume button, the life-up offer is hidden and the overlay dims
								// to 0.5.
								gameInPause = true;
                                needHowToPlayPause = false;
                                currentHowToPlayState = 0;
                                
                                buttonResume02Renderer.gameObject.SetActive(true);                    
								buttonPauseRenderer.gameObject.SetActive(false);
								buttonLifeUpInGameRenderer.gameObject.SetActive(false);
                                
                                textLifeUpCount.gameObject.SetActive(false);
                                textLifeUpMsg.gameObject.SetActive(false);
                                
                                bgBlackRenderer.enabled = true;
								SetAlpha(bgBlackRenderer, 0.5f);
                                
                                // The tutorial manager shows the page. Closing it goes through its
                                // Clear in the resume branch above.
                                howToManagerScript.Init();
							}
						}
						
						if(ScoreHandler.currentScore != ScoreHandler.lastScore)
							textPlayScore.text = "" + ScoreHandler.currentScore;
						
						// The life-up offer is handled only while no tutorial page is open.
						if(currentHowToPlayState == -1)
						{
                            // A request shows the button only when a life is in stock, but it
                            // starts the countdown either way, from 0 if the countdown was idle.
                            if(needLifeUpButton == true)
                            {
                                needLifeUpButton = false;
                                
                                if(lifeCount > 0)
                                {
                                    buttonLifeUpInGameRenderer.gameObject.SetActive(true);
                                    
                                    textLifeUpCount.gameObject.SetActive(true);
                                    textLifeUpMsg.gameObject.SetActive(true);

                                    buttonLifeUpScript.Init(2, 3.2f);
                                }
                                
                                if(timer2 < 0) timer2 = 0;
                            }
                            
                            // Advances only after the countdown has started. The offer closes when
                            // it reaches 6 seconds.
                            if(timer2 >= 0)
                                timer2 += dtm;
                            
                            // The offer closes on a tap, after 6 seconds, or when the player dies.
                            // Only a tap turns on the life-up in PlayerHandler. Only a tap with a
                            // life in stock spends one and saves the count.
                            if(tapped15 == true || timer2 >= 6f || PlayerHandler.causeOfDeath != PlayerHandler.NONE)
                            {
                                if(tapped15 == true)
                                {
                                    PlayerHandler.enableLifeUp = true;
                                    
                                    AudioManager.PlaySoundFX(AudioManager.UI_BUTTON_SP_PRESSED);
                                }
                                
                                if(tapped15 == true && lifeCount > 0)
                                {
                                    lifeCount--;
                                    PlayerPrefs.SetInt("lifeCount", lifeCount);
                                }
                                
                                buttonLifeUpInGameRenderer.gameObject.SetActive(false);
                                textLifeUpCount.gameObject.SetActive(false);
                                textLifeUpMsg.gameObject.SetActive(false);
                            }
                        }
						
						// The invincibility button is shown on request with no stock check. It
						// hides on a tap or on death, and a tap turns on invincibility in
						// PlayerHandler.
						if(needInvincibilityButton == true)
						{
							needInvincibilityButton = false;
							
							buttonInvincibilityInGameRenderer.gameObject.SetActive(true);
							textInvincibilityCount.gameObject.SetActive(true);
							
							buttonInvincibilityScript.Init(2, 3.2f);
						}
						
						else if(tapped16 == true || PlayerHandler.causeOfDeath != PlayerHandler.NONE)
						{
							if(tapped16 == true)
							{
								PlayerHandler.enableInvincibility = true;
								
								AudioManager.PlaySoundFX(AudioManager.UI_BUTTON_SP_PRESSED);
							}
							
							buttonInvincibilityInGameRenderer.gameObject.SetActive(false);
							textInvincibilityCount.gameObject.SetActive(false);
						}

                        // The avoid-cop button is shown on request only when one is in stock. It
                        // hides on a tap, on death, or as soon as the current biker is no longer
                        // the cop. Only a tap with stock spends one.
                        if(needAvoidCopButton == true)
                        {
                            needAvoidCopButton = false;
                            
                            if(avoidCopCount > 0)
                            {
                                buttonAvoidCopInGameRenderer.gameObject.SetActive(true);
                                textAvoidCopCount.gameObject.SetActive(true);
                                
                                buttonAvoidCopScript.Init(2, 3.2f);
                            }
                        }

                        else if(tapped17 == true || ElementsGenerator.currentBiker != ElementsGenerator.BIKER_COP || PlayerHandler.causeOfDeath != PlayerHandler.NONE)
                        {
                            if(tapped17 == true)
                            {
                                PlayerHandler.enableAvoidCop = true;

                                AudioManager.PlaySoundFX(AudioManager.UI_BUTTON_SP_PRESSED);
                            }

                            if(tapped17 == true && avoidCopCount > 0)
                            {
                                avoidCopCount--;
                                PlayerPrefs.SetInt("avoidCopCount", avoidCopCount);
                            }
                            
                            buttonAvoidCopInGameRenderer.gameObject.SetActive(false);
                            textAvoidCopCount.gameObject.SetActive(false);
                        }
                        
                        // Each request restarts both kick texts' fade-in once.
                        if(needKickScoreText == true)
                        {
                            needKickScoreText = false;
                            
							textKickMsgScript.Init(SimpleTextHandler.START_FADE_IN);
							textKickScoreScript.Init(SimpleTextHandler.START_FADE_IN);
                        }
                        
                        if(needPlaytimeScoreText == true)
                        {
                            needPlaytimeScoreText = false;

							textPlaytimeMsgScript.Init(SimpleTextHandler.START_FADE_IN);
							textPlaytimeScoreScript.Init(SimpleTextHandler.START_FADE_IN);
                        }

                        // While the player lives, a warning is shown once per request. A left
                        // request places it at +WARNING_TEXT_X_POS and a right request at its
                        // negative.
                        if(needWarningLeftText == true || needWarningRightText == true)
                        {
                            if(PlayerHandler.causeOfDeath == PlayerHandler.NONE)
                            {
                                if(textWarningScript.gameObject.activeSelf == false)
                                {
                                    textWarningScript.gameObject.SetActive(true);
                                    
                                    if(needWarningLeftText == true)
                                        textWarningScript.Init(1, 1.1f, new Vector3(WARNING_TEXT_X_POS, 0, 0));
                                    
                                    else if(needWarningRightText == true)
                                        textWarningScript.Init(1, 1.1f, new Vector3(-WARNING_TEXT_X_POS, 0, 0));
                                }
                                
                                // Returns on every frame a warning flag is set and the player
                                // lives, which keeps the hide below from running. Once both flags
                                // clear, or the player dies, the warning is hidden.
                                return;
                            }
                        }
                        
                        if(textWarningScript.gameObject.activeSelf == true)
                            textWarningScript.gameObject.SetActive(false);
					}
				}
            }
				
			else if(loopSubState == EXIT_STATE && buttonPauseScript.state == ButtonStandardHandler.RELEASED)
			{
				// Exit from play to pause or game over, taken once the pause button's animation is
				// released. All one-shot requests and the tutorial state are dropped.
				currentHowToPlayState = -1;
				needHowToPlayPause = false;
				
				needKickScoreText = false;
				needPlaytimeScoreText = false;
				needWarningLeftText = false;
				needWarningRightText = false;

				// When going to pause, each power-up button that was showing is kept as a request,
				// so it reappears when play resumes; ActivateUI hides all three on the way out.
				// When going to game over, the requests are dropped.
				if(loopNewState == PAUSE_STATE && buttonLifeUpInGameRenderer.gameObject.activeSelf)
					needLifeUpButton = true;
                else needLifeUpButton = false;
				
				if(loopNewState == PAUSE_STATE && buttonInvincibilityInGameRenderer.gameObject.activeSelf)
					needInvincibilityButton = true;
                else needInvincibilityButton = false;
                
                if(loopNewState == PAUSE_STATE && buttonAvoidCopInGameRenderer.gameObject.activeSelf)
                    needAvoidCopButton = true;
                else needAvoidCopButton = false;
				
				// Screen sleep goes back to the system setting on every exit from play.
				if(devicePlatform == PLATFORM_IOS || devicePlatform == PLATFORM_ANDROID)
					Screen.sleepTimeout = SleepTimeout.SystemSetting;
					
				// Shows the banner immediately on the pause and game-over screens.
				if(adsRemoved == false) StartCoroutine(ShowBannerAd(true, 0));
				
				if(loopNewState == PAUSE_STATE)
					loopMainState = PAUSE_STATE;
				
				else if(loopNewState == GAMEOVER_STATE)
					loopMainState = GAMEOVER_STATE;
				
				loopSubState = ENTER_STATE;
				loopPrevState = PLAY_STATE;
				loopNewState = NONE;
			}
		} //PLAY STATE
		
		///////////////////////////////////////////////////////////////////////////////////
		
		//PAUSE STATE/////////////////////////////////////////////
        else if(loopMainState == PAUSE_STATE)
        {
            // Pause entry. Dims the overlay to 0.5 and starts the fade-ins of the pause text and
            // the screen.
            if(loopSubState == ENTER_STATE)
            {
                ActivateUI();
                
                bgBlackRenderer.enabled = true;
                SetAlpha(bgBlackRenderer, 0.5f);
                
                textPauseScript.Init(SimpleTextHandler.START_FADE_IN);
                pauseScreenTransitionScript.Init(ScreenTransition.START_FADE_IN, 1, 5, 1);
                
                loopSubState = UPDATE_STATE;
            }
            
            else if(loopSubState == UPDATE_STATE)
            {
                // The pause sound plays once, when the text finishes its fade-in and is cleared
                // back to NONE.
                if(textPauseScript.state == SimpleTextHandler.DONE)
                {
                    textPauseScript.Clear();
                    
                    AudioManager.PlaySoundFX(AudioManager.UI_PAUSE);
                }
				
				// Resume, by button or Escape, needs both the screen transition and the pause text
				// to be idle. The text fades out along with the screen.
				if((tapped6 == true || Input.GetKeyDown(KeyCode.Escape)) && pauseScreenTransitionScript.state == ScreenTransition.NONE && textPauseScript.state == SimpleTextHandler.NONE)
                {
                    buttonResume01Script.Init(0);
                    
                    textPauseScript.Init(SimpleTextHandler.START_FADE_OUT);
                    pauseScreenTransitionScript.Init(ScreenTransition.START_FADE_OUT, 0, 2.5f, 0);
                    
                    loopSubState = EXIT_STATE;
                    loopNewState = PLAY_STATE;
                }
                
                else if(tapped3 == true && pauseScreenTransitionScript.state == ScreenTransition.NONE && textPauseScript.state == SimpleTextHandler.NONE)
                {
                    // Menu: the stage hides its texts and clears itself with true, then EXIT fades
                    // to black.
                    buttonMenu01Script.Init(0);
                    
                    stageScript.HideTexts();
					stageScript.Clear(true);
					
					loopSubState = EXIT_STATE;
					loopNewState = MAIN_STATE;
				}
            }
            
            else if(loopSubState == EXIT_STATE)
            {
                // Resume completes once the button and the fade are done. Play continues, the
                // overlay is removed, the stage tidies its scene and memory is collected. Then
                // play ENTER finds a running stage and restarts the music.
                if(loopNewState == PLAY_STATE && buttonResume01Script.state == ButtonStandardHandler.RELEASED && pauseScreenTransitionScript.state == ScreenTransition.NONE)
                {
                    gameInPause = false;
                    needGamePauseState = false;
                    
                    bgBlackRenderer.enabled = false;
                    SetAlpha(bgBlackRenderer, 0);
                    
                    stageScript.CleanUpScene();
                    CleanUp();

                    loopMainState = PLAY_STATE;
                    loopSubState = ENTER_STATE;
                    loopPrevState = PAUSE_STATE;
                    loopNewState = NONE;
                }
				
				else if(loopNewState == MAIN_STATE && buttonMenu01Script.state == ButtonStandardHandler.RELEASED && pauseScreenTransitionScript.state == ScreenTransition.NONE)
				{
					// First frame of the fade to menu: shows the loading text and hides the pause
					// buttons and text.
					if(!textLoading.gameObject.activeSelf)
					{
						textLoading.gameObject.SetActive(true);
						textLoading.renderer.enabled = true;
						
						buttonMenu01Renderer.gameObject.SetActive(false);
						buttonResume01Renderer.gameObject.SetActive(false);
						textPause.gameObject.SetActive(false);
					}
					
					// Rises at 1 per second from the 0.5 dim, so it takes about half a second.
					SetAlpha(bgBlackRenderer, bgBlackRenderer.material.color.a + dtm);
					
					if(bgBlackRenderer.material.color.a >= 1)
					{
						// Power-up requests kept for a resume are dropped, since play is being
						// left.
						needLifeUpButton = false;
						needInvincibilityButton = false;
                        needAvoidCopButton = false;
						
						gameInPause = false;
						needGamePauseState = false;
						
						SetAlpha(bgBlackRenderer, 1);
						
						// The stage's final clear runs at full black. The in-game assets are then
						// swapped for the menu assets, with a collection in between.
						stageScript.ClearFinal();
						
						UnloadInGameAssets();
						CleanUp();

						LoadMenuAssets();
						
                        loopMainState = MAIN_STATE;
						loopSubState = ENTER_STATE;
						loopPrevState = PAUSE_STATE;
						loopNewState = NONE;
					}
				}
            }
        }
		
		///////////////////////////////////////////////////////////////////////////////////
		
		//GAMEOVER STATE/////////////////////////////////////////////
		else if(loopMainState == GAMEOVER_STATE)
        {
            // Game over entry. The stage's combo stats are flushed before the stat lines are
            // written, and timer2 is reset for the minimum stay enforced in EXIT.
            if(loopSubState == ENTER_STATE)
            {
                ActivateUI();
				
				ScoreHandler.FlushComboStats();
				stageScript.HideTexts();
				
				// Bonus playtime counts finished levels: at currentLevel 4 the line reads 3 x 300
				// pts.
				textStatBonusPlaytime.text = "Bonus Playtime : " + (StageHandler.currentLevel - 1) + " x 300 pts";
				textStatEnemiesKicked.text = "Rivals Kicked : " + ScoreHandler.enemiesKickedCount + " x " + BikersHandler.ENEMY_SCORE + " pts";
				textStatStarsPicked.text = "Stars Picked : " + ScoreHandler.starsPickedCount + " x 50 coins";
				textStatCoinsCollected.text = "Coins Collected : " + ScoreHandler.coinsCollectedCount + " coins";
				textStatTotalScore.text = "Total Score : " + ScoreHandler.currentScore + " pts";
                
				timer2 = 0;
				
				bgBlackRenderer.enabled = true;
                SetAlpha(bgBlackRenderer, 0.5f);
				
				textGameOverScript.Init(SimpleTextHandler.START_FADE_IN);
                gameoverScreenTransitionScript.Init(ScreenTransition.START_FADE_IN, 1, 5, 1);
				
				loopSubState = UPDATE_STATE;
            }
			
			else if(loopSubState == UPDATE_STATE)
			{
				// Runs once, when the title finishes its fade-in: collects memory, has the stage
				// save its data, clears the title and offers a ChartBoost interstitial, subject to
				// pacing.
				if(textGameOverScript.state == SimpleTextHandler.DONE)
				{
                    CleanUp();
                    stageScript.SaveData();
					textGameOverScript.Clear();

                    if(adsRemoved == false && Application.internetReachability != NetworkReachability.NotReachable)
                    {
						if(!isSamsungAndroidMarket || samsungExtraAds)
                            ShowExtraInterstitialAd(CHARTBOOST, INTERSTITIAL_INGAME_FREQUENCY);
                    }
				}
				
				// Retry (button or Escape) and Menu both need the transition and the title to be
				// idle. Retry clears the stage with false and Menu with true.
				if((tapped9 == true || Input.GetKeyDown(KeyCode.Escape)) && gameoverScreenTransitionScript.state == ScreenTransition.NONE && textGameOverScript.state == SimpleTextHandler.NONE)
				{
					buttonRetryScript.Init(0);
					
					stageScript.Clear(false);
					
					loopSubState = EXIT_STATE;
					loopNewState = PLAY_STATE;
				}
				
				else if(tapped3 == true && gameoverScreenTransitionScript.state == ScreenTransition.NONE && textGameOverScript.state == SimpleTextHandler.NONE)
				{
					buttonMenu02Script.Init(0);
					
					stageScript.Clear(true);
					
					loopSubState = EXIT_STATE;
					loopNewState = MAIN_STATE;
				}
			}
			
			else if(loopSubState == EXIT_STATE)
			{
				// timer2 was set to 0 on ENTER and advances only here, so it measures the time
				// since the exit began.
				timer2 += dtm;
				
				if(loopNewState == PLAY_STATE && buttonRetryScript.state == ButtonStandardHandler.RELEASED && gameoverScreenTransitionScript.state == ScreenTransition.NONE)
				{
					// First frame of the exit: shows the loading text and hides the whole
					// game-over panel.
					if(!textLoading.gameObject.activeSelf)
					{
						textLoading.gameObject.SetActive(true);
						textLoading.renderer.enabled = true;
						
						eFrame01Renderer.gameObject.SetActive(false);
						buttonMenu02Renderer.gameObject.SetActive(false);
						buttonRetryRenderer.gameObject.SetActive(false);
						textGameOver.gameObject.SetActive(false);
						textStatBonusPlaytime.gameObject.SetActive(false);
						textStatEnemiesKicked.gameObject.SetActive(false);
						textStatStarsPicked.gameObject.SetActive(false);
						textStatCoinsCollected.gameObject.SetActive(false);
						textStatTotalScore.gameObject.SetActive(false);
					}
					
					SetAlpha(bgBlackRenderer, bgBlackRenderer.material.color.a + dtm);
					
					// Both conditions must hold. The overlay rises from 0.5 to 1 in half a second,
					// but the switch waits until the exit has lasted 4 seconds.
					if(bgBlackRenderer.material.color.a >= 1 && timer2 >= 4f)
					{
						gameInPause = false;
						needGameOverState = false;
						
						SetAlpha(bgBlackRenderer, 1f);
						
						stageScript.ClearFinal();
						CleanUp();
						
                        // If play ENTER finds the stage UPDATING, it creates a new player, because
                        // loopPrevState is GAMEOVER_STATE.
                        loopMainState = PLAY_STATE;
						loopSubState = ENTER_STATE;
						loopPrevState = GAMEOVER_STATE;
						loopNewState = NONE;
					}
				}
				
				else if(loopNewState == MAIN_STATE && buttonMenu02Script.state == ButtonStandardHandler.RELEASED && gameoverScreenTransitionScript.state == ScreenTransition.NONE)
				{
					if(!textLoading.gameObject.activeSelf)
					{
						textLoading.gameObject.SetActive(true);
						textLoading.renderer.enabled = true;
						
                        eFrame01Renderer.gameObject.SetActive(false);
						buttonMenu02Renderer.gameObject.SetActive(false);
						buttonRetryRenderer.gameObject.SetActive(false);
						textGameOver.gameObject.SetActive(false);
						textStatBonusPlaytime.gameObject.SetActive(false);
						textStatEnemiesKicked.gameObject.SetActive(false);
						textStatStarsPicked.gameObject.SetActive(false);
						textStatCoinsCollected.gameObject.SetActive(false);
						textStatTotalScore.gameObject.SetActive(false);
					}
					
					SetAlpha(bgBlackRenderer, bgBlackRenderer.material.color.a + dtm);
					
					if(bgBlackRenderer.material.color.a >= 1 && timer2 >= 4f)
					{
						gameInPause = false;
						needGameOverState = false;
						
						SetAlpha(bgBlackRenderer, 1f);
						
						stageScript.ClearFinal();
						
						// Same swap as the pause-to-menu path: in-game assets out, collection,
						// menu assets in.
						UnloadInGameAssets();
						CleanUp();
						
						LoadMenuAssets();
						
						loopMainState = MAIN_STATE;
						loopSubState = ENTER_STATE;
						loopPrevState = GAMEOVER_STATE;
						loopNewState = NONE;
					}
				}
			}
		}
    }
	
	/// <summary>
	/// Writes only the alpha. Reading renderer.material gives the renderer its own material copy on
	/// first use, so fading one object does not change others that share the source material.
	/// </summary>
	private static void SetAlpha(Renderer target, float alpha)
	{
		Color color = target.material.color;
		color.a = alpha;
		target.material.color = color;
	}
	
	/// <summary>
	/// When the app is sent to the background during active play, this asks for a pause. The play
	/// UPDATE turns the request into the pause screen on the next frame that allows it. In other
	/// states, or when already paused or over, it does nothing.
	/// </summary>
	public virtual void OnApplicationPause(bool pause)
	{
		if(loopMainState == PLAY_STATE && loopSubState == UPDATE_STATE)
		{
			if(pause == true && needGameOverState == false && needGamePauseState == false && gameInPause == false)
				needGamePauseState = true;
		}
	}
	
	/// <summary>
	/// On quit, the three textures set through sharedMaterial are cleared. Changes made through
	/// sharedMaterial apply to the material asset itself, not to a per-renderer copy.
	/// </summary>
	public virtual void OnApplicationQuit()
	{
		if(devicePlatform == PLATFORM_ANDROID)
		{
			
		}

		else if(devicePlatform == PLATFORM_IOS)
		{
		}
        
        eCoinsRendererList[0].sharedMaterial.mainTexture = null;
        eItem01LevelsRendererList[0].sharedMaterial.mainTexture = null;
        buttonMusicOffRenderer.sharedMaterial.mainTexture = null;
	}
	
	/// <summary>
	/// Frees what this platform does not use: on desktop the Tapjoy plugin object is found by name
	/// and destroyed. SocialGaming's own unload runs next, then memory is collected.
	/// </summary>
	private void UnloadUnusedGameAssets()
	{
		GameObject tapjoyPluginObject = null;
		
		if(devicePlatform == PLATFORM_ANDROID)
		{

		}

		else if(devicePlatform == PLATFORM_IOS)
		{
			
		}

		else
		{
			tapjoyPluginObject = GameObject.Find("TapjoyPlugin");
			
			if(tapjoyPluginObject != null)
				Destroy(tapjoyPluginObject);
		}

        SocialGaming.UnloadUnusedGameAssets();
        
		CleanUp();
	}
	
	/// <summary>
	/// Unloads assets that nothing references any more and runs a garbage collection. Callers use
	/// it after releasing textures or destroying objects.
	/// </summary>
	public static void CleanUp()
	{
        Resources.UnloadUnusedAssets();
        GC.Collect();
	}
	
	/// <summary>
	/// Loads every menu texture from Resources and assigns it. During the splash it also loads the
	/// two logo textures. UnloadMenuAssets clears the same slots.
	/// </summary>
	private void LoadMenuAssets()
	{
        Texture2D cyroLinTex = null;
        Texture2D cyroLinNameTex = null;
        
        if(loopMainState == SPLASH_STATE)
        {
            cyroLinTex = (Texture2D) Resources.Load("Textures/UserInterface/cyrolin", typeof(Texture2D));
            cyroLinNameTex = (Texture2D) Resources.Load("Textures/UserInterface/cyrolin_name", typeof(Texture2D));
        }
		
        Texture2D gametitleTex = (Texture2D) Resources.Load("Textures/UserInterface/Title", typeof(Texture2D));
        Texture2D smokepuffTex = (Texture2D) Resources.Load("Textures/InGame_Elements/FX/FxSmokeDark", typeof(Texture2D));
		Texture2D coinTex = (Texture2D) Resources.Load("Textures/UserInterface/CoinSprite", typeof(Texture2D));
        Texture2D bgstaticTex = (Texture2D) Resources.Load("Textures/UserInterface/Splash", typeof(Texture2D));
		Texture2D buttonmoregamesTex = (Texture2D) Resources.Load("Textures/UserInterface/ButtonMoreGames", typeof(Texture2D));
		
		Texture2D buttongamesTex = null;
		
		// Android and desktop get the Play Games button image, iOS the Game Center one.
		if(devicePlatform == PLATFORM_ANDROID || devicePlatform == PLATFORM_DESKTOP)
			buttongamesTex = (Texture2D) Resources.Load("Textures/UserInterface/button_play_games", typeof(Texture2D));
		
		else if(devicePlatform == PLATFORM_IOS)
			buttongamesTex = (Texture2D) Resources.Load("Textures/UserInterface/button_game_center", typeof(Texture2D));
		
		Texture2D buttoncreditsTex = (Texture2D) Resources.Load("Textures/UserInterface/ButtonSettings", typeof(Texture2D));
		Texture2D buttonquitTex = null;
		
		// iOS gets no quit texture; ActivateUI also keeps the quit button hidden there.
		if(devicePlatform == PLATFORM_ANDROID || devicePlatform == PLATFORM_DESKTOP)
			buttonquitTex = (Texture2D) Resources.Load("Textures/UserInterface/ButtonQuit", typeof(Texture2D));

        Texture2D buttonremoveadsTex = (Texture2D) Resources.Load("Textures/UserInterface/ButtonRemoveAds", typeof(Texture2D));
        Texture2D buttonbuycoinsTex = (Texture2D) Resources.Load("Textures/UserInterface/ButtonBuyCoins", typeof(Texture2D));
		Texture2D buttonbackTex = (Texture2D) Resources.Load("Textures/UserInterface/ButtonBack", typeof(Texture2D));
        Texture2D buttonclearTex = (Texture2D) Resources.Load("Textures/UserInterface/ButtonClear", typeof(Texture2D));
		Texture2D buttonmusicTex = (Texture2D) Resources.Load("Textures/UserInterface/ButtonMusic", typeof(Texture2D));
		Texture2D buttonsoundTex = (Texture2D) Resources.Load("Textures/UserInterface/ButtonSound", typeof(Texture2D));
        Texture2D buttontutorialTex = (Texture2D) Resources.Load("Textures/UserInterface/ButtonTutorial", typeof(Texture2D));

        Texture2D buttonoffTex = (Texture2D) Resources.Load("Textures/UserInterface/button_off_256", typeof(Texture2D));
        Texture2D buttonshopTex = (Texture2D) Resources.Load("Textures/UserInterface/ButtonShop", typeof(Texture2D));
        Texture2D buttonfreecoinsTex = (Texture2D) Resources.Load("Textures/UserInterface/ButtonFreeCoins", typeof(Texture2D));
        Texture2D buttonblankTex = (Texture2D) Resources.Load("Textures/UserInterface/ButtonBlank", typeof(Texture2D));
        Texture2D button01Tex = (Texture2D) Resources.Load("Textures/UserInterface/ButtonDifficultyBeginner", typeof(Texture2D));
        // Kept in fields because UpdateStagesUI switches the advanced-mode button between them
        // each time the unlock state is shown.
        buttonAdvancedTex = (Texture2D) Resources.Load("Textures/UserInterface/ButtonDifficultyAdvanced", typeof(Texture2D));
        buttonAdvancedOffTex = (Texture2D) Resources.Load("Textures/UserInterface/ButtonDifficultyAdvancedOff", typeof(Texture2D));
        
        if(loopMainState == SPLASH_STATE)
        {
            eCBGLogoRenderer.material.mainTexture = cyroLinTex;
            eCBGNameRenderer.material.mainTexture = cyroLinNameTex;
        }
        
        eGameTitleRenderer.material.mainTexture = gametitleTex;
        gameTitleParticleFX.renderer.material.mainTexture = smokepuffTex;

        eCoin01Renderer.material.mainTexture = coinTex;
        eCoin02Renderer.material.mainTexture = coinTex;
        eCoin03Renderer.material.mainTexture = coinTex;
        // Set through sharedMaterial, so it is assigned once for every renderer that uses this
        // material.
        eCoinsRendererList[0].sharedMaterial.mainTexture = coinTex;
		
		// The slot index picks the sprite, so the array is expected to hold 6 renderers.
		for(int i = 0; i < eItemsRendererList.Length; i++)
        {
			if(i == 0)
            	eItemsRendererList[i].material.mainTexture = coinTex;
            
			else if (i == 1)
            	eItemsRendererList[i].material.mainTexture = (Texture2D) Resources.Load("Textures/UserInterface/StarSprite", typeof(Texture2D));
            
			else if (i == 2)
            	eItemsRendererList[i].material.mainTexture = (Texture2D) Resources.Load("Textures/UserInterface/MagnetSprite", typeof(Texture2D));
            
			else if (i == 3)
            	eItemsRendererList[i].material.mainTexture = (Texture2D) Resources.Load("Textures/UserInterface/BeerSprite", typeof(Texture2D));
            
			else if (i == 4)
            	eItemsRendererList[i].material.mainTexture = (Texture2D) Resources.Load("Textures/UserInterface/PlayerLife", typeof(Texture2D));

            else if (i == 5)
                eItemsRendererList[i].material.mainTexture = (Texture2D) Resources.Load("Textures/UserInterface/NoCop", typeof(Texture2D));
        }
        
        // Also set through sharedMaterial, so every level light using this material gets the
        // texture.
        eItem01LevelsRendererList[0].sharedMaterial.mainTexture = (Texture2D) Resources.Load("Textures/InGame_Elements/FX/particle_explode_64", typeof(Texture2D));
        
        bgStaticRenderer.material.mainTexture = bgstaticTex;
		
        buttonMoreGamesRenderer.material.mainTexture = buttonmoregamesTex;
        buttonSocialGamingRenderer.material.mainTexture = buttongamesTex;
        buttonCreditsRenderer.material.mainTexture = buttoncreditsTex;
        buttonQuitRenderer.material.mainTexture = buttonquitTex;

        buttonRemoveAdsRenderer.material.mainTexture = buttonremoveadsTex;
        buttonBuyCoinsRenderer.material.mainTexture = buttonbuycoinsTex;
		
		buttonBack01Renderer.material.mainTexture = buttonbackTex;
		buttonBack02Renderer.material.mainTexture = buttonbackTex;
		buttonBack03Renderer.material.mainTexture = buttonbackTex;
		buttonBack04Renderer.material.mainTexture = buttonbackTex;
		
        buttonClearDataRenderer.material.mainTexture = buttonclearTex;
        buttonMusicOnRenderer.material.mainTexture = buttonmusicTex;
        buttonSoundOnRenderer.material.mainTexture = buttonsoundTex;
        buttonHowToOnRenderer.material.mainTexture = buttontutorialTex;
        
		// Set through sharedMaterial as well. UnloadMenuAssets and OnApplicationQuit clear it
		// again.
		buttonMusicOffRenderer.sharedMaterial.mainTexture = buttonoffTex;
		
        buttonStage01Renderer.material.mainTexture = button01Tex;
        buttonStage02Renderer.material.mainTexture = buttonAdvancedTex;
        buttonShopRenderer.material.mainTexture = buttonshopTex;
        buttonFreeCoinsRenderer.material.mainTexture = buttonfreecoinsTex;

        buttonItemPurchase01Renderer.material.mainTexture = buttonblankTex;
        buttonItemPurchase02Renderer.material.mainTexture = buttonblankTex;
        buttonItemPurchase03Renderer.material.mainTexture = buttonblankTex;
        buttonItemPurchase04Renderer.material.mainTexture = buttonblankTex;
        buttonItemPurchase05Renderer.material.mainTexture = buttonblankTex;
        buttonItemPurchase06Renderer.material.mainTexture = buttonblankTex;

        buttonCoinsPurchase01Renderer.material.mainTexture = buttonblankTex;
        buttonCoinsPurchase02Renderer.material.mainTexture = buttonblankTex;
        buttonCoinsPurchase03Renderer.material.mainTexture = buttonblankTex;
        buttonCoinsPurchase04Renderer.material.mainTexture = buttonblankTex;
        buttonCoinsPurchase05Renderer.material.mainTexture = buttonblankTex;

        // The audio manager loads its menu assets in the same step.
        AudioManager.LoadMenuAssets();
	}
	
	/// <summary>
	/// In-game counterpart of LoadMenuAssets, run at full black on the way into play.
	/// UnloadInGameAssets clears the same slots.
	/// </summary>
	private void LoadInGameAssets()
	{
        Texture2D coinTex = (Texture2D) Resources.Load("Textures/UserInterface/CoinSprite", typeof(Texture2D));
        Texture2D playerLifeTex = (Texture2D) Resources.Load("Textures/UserInterface/PlayerLife", typeof(Texture2D));
        Texture2D beerTex = (Texture2D) Resources.Load("Textures/UserInterface/BeerSprite", typeof(Texture2D));
        Texture2D noCopTex = (Texture2D) Resources.Load("Textures/UserInterface/NoCop", typeof(Texture2D));
		Texture2D frame01Tex = (Texture2D) Resources.Load("Textures/UserInterface/stat_window_1024", typeof(Texture2D));
		Texture2D button01Tex = (Texture2D) Resources.Load("Textures/UserInterface/ButtonMenu", typeof(Texture2D));
		Texture2D button02Tex = (Texture2D) Resources.Load("Textures/UserInterface/ButtonPlay", typeof(Texture2D));
		Texture2D button03Tex = (Texture2D) Resources.Load("Textures/UserInterface/ButtonRetry", typeof(Texture2D));
		Texture2D button04Tex = (Texture2D) Resources.Load("Textures/UserInterface/ButtonPause", typeof(Texture2D));
        
		eCoinInGameRenderer.material.mainTexture = coinTex;
		eFrame01Renderer.material.mainTexture = frame01Tex;
		buttonMenu01Renderer.material.mainTexture = button01Tex;
		// One texture is shared by both Menu buttons, and another by both resume buttons.
		buttonMenu02Renderer.material.mainTexture = button01Tex;
		buttonResume01Renderer.material.mainTexture = button02Tex;
		buttonResume02Renderer.material.mainTexture = button02Tex;
		buttonRetryRenderer.material.mainTexture = button03Tex;
		buttonPauseRenderer.material.mainTexture = button04Tex;
        buttonLifeUpInGameRenderer.material.mainTexture = playerLifeTex;
        buttonInvincibilityInGameRenderer.material.mainTexture = beerTex;
        buttonAvoidCopInGameRenderer.material.mainTexture = noCopTex;

        // The audio manager and the tutorial manager load their in-game assets too.
        AudioManager.LoadInGameAssets();
		howToManagerScript.LoadInGameAssets();
	}
	
	/// <summary>
	/// Drops the menu texture references so CleanUp can free them. The logo check is needed because
	/// the splash logos may already be destroyed.
	/// </summary>
	private void UnloadMenuAssets()
	{
        if(eCBGLogoRenderer != null)
        {
            eCBGLogoRenderer.material.mainTexture = null;
            eCBGNameRenderer.material.mainTexture = null;
        }
        
        eGameTitleRenderer.material.mainTexture = null;

        eCoin01Renderer.material.mainTexture = null;
        eCoin02Renderer.material.mainTexture = null;
        eCoin03Renderer.material.mainTexture = null;
        eCoinsRendererList[0].sharedMaterial.mainTexture = null;
		
		for(int i = 0; i < eItemsRendererList.Length; i++)
			eItemsRendererList[i].material.mainTexture = null;
        
        eItem01LevelsRendererList[0].sharedMaterial.mainTexture = null;
		
        bgStaticRenderer.material.mainTexture = null;
		
        buttonMoreGamesRenderer.material.mainTexture = null;
        buttonSocialGamingRenderer.material.mainTexture = null;
        buttonCreditsRenderer.material.mainTexture = null;
        buttonQuitRenderer.material.mainTexture = null;

        buttonRemoveAdsRenderer.material.mainTexture = null;
        buttonBuyCoinsRenderer.material.mainTexture = null;
		
		buttonBack01Renderer.material.mainTexture = null;
		buttonBack02Renderer.material.mainTexture = null;
		buttonBack03Renderer.material.mainTexture = null;
		buttonBack04Renderer.material.mainTexture = null;

        buttonClearDataRenderer.material.mainTexture = null;
        buttonMusicOnRenderer.material.mainTexture = null;
        buttonSoundOnRenderer.material.mainTexture = null;
        buttonHowToOnRenderer.material.mainTexture = null;
        
		buttonMusicOffRenderer.sharedMaterial.mainTexture = null;
		
        buttonStage01Renderer.material.mainTexture = null;
        buttonStage02Renderer.material.mainTexture = null;
        buttonShopRenderer.material.mainTexture = null;
        buttonFreeCoinsRenderer.material.mainTexture = null;
        
        buttonItemPurchase01Renderer.material.mainTexture = null;
        buttonItemPurchase02Renderer.material.mainTexture = null;
        buttonItemPurchase03Renderer.material.mainTexture = null;
        buttonItemPurchase04Renderer.material.mainTexture = null;
        buttonItemPurchase05Renderer.material.mainTexture = null;
        buttonItemPurchase06Renderer.material.mainTexture = null;
        
        buttonCoinsPurchase01Renderer.material.mainTexture = null;
        buttonCoinsPurchase02Renderer.material.mainTexture = null;
        buttonCoinsPurchase03Renderer.material.mainTexture = null;
        buttonCoinsPurchase04Renderer.material.mainTexture = null;
        buttonCoinsPurchase05Renderer.material.mainTexture = null;
        
        // The advanced-mode textures are held in fields, so they are released here too.
        buttonAdvancedTex = null;
        buttonAdvancedOffTex = null;
		
		AudioManager.UnloadMenuAssets();
	}
	
	/// <summary>
	/// Drops the in-game texture references so CleanUp can free them, including those held by the
	/// audio and tutorial managers.
	/// </summary>
	private void UnloadInGameAssets()
	{
		eCoinInGameRenderer.material.mainTexture = null;
		eFrame01Renderer.material.mainTexture = null;
		buttonMenu01Renderer.material.mainTexture = null;
		buttonMenu02Renderer.material.mainTexture = null;
		buttonResume01Renderer.material.mainTexture = null;
		buttonResume02Renderer.material.mainTexture = null;
		buttonRetryRenderer.material.mainTexture = null;
		buttonPauseRenderer.material.mainTexture = null;
        buttonLifeUpInGameRenderer.material.mainTexture = null;
        buttonInvincibilityInGameRenderer.material.mainTexture = null;
        buttonAvoidCopInGameRenderer.material.mainTexture = null;

        AudioManager.UnloadInGameAssets();
		howToManagerScript.UnloadInGameAssets();
	}
    
    /// <summary>
    /// Shows the advanced-mode button as locked or unlocked and writes the balance to every coin
    /// label. Updating lastAvailableCoins here means coins changed before entering the screen are
    /// not announced as a reward.
    /// </summary>
    private void UpdateStagesUI()
    {
        if(stage02UnlockState == 0)
            buttonStage02Renderer.material.mainTexture = buttonAdvancedOffTex;
        
        else buttonStage02Renderer.material.mainTexture = buttonAdvancedTex;
        
        textCoinsAvailable01.text = "" + availableCoins;
        textCoinsAvailable02.text = "" + availableCoins;
        textCoinsAvailable03.text = "" + availableCoins;
        
        lastAvailableCoins = availableCoins;
    }
    
	/// <summary>
	/// For each upgrade, writes its next price, or "max level" at level 6, and lights its level
	/// indicators. It also shows the consumable counts in brackets.
	/// </summary>
	private void UpdateShopUI()
    {
		int i = 0;
		
		if(coinsFrequencyLevel < MAX_POW_LEVEL)
			textItem01Cost.text = "" + (COINS_FREQ_UP_COST * coinsFrequencyLevel) + " coins";
		
		else textItem01Cost.text = "max level";
		
		// Example: at coinsFrequencyLevel 3, lights 0 and 1 are on (1 < 3 and 2 < 3) and lights 2
		// to 4 are off.
		for (i = 0; i < eItem01LevelsRendererList.Length; i++)
        {
            if(i + 1 < coinsFrequencyLevel)
                eItem01LevelsRendererList[i].enabled = true;

            else eItem01LevelsRendererList[i].enabled = false;
        }

		if(starsFrequencyLevel < MAX_POW_LEVEL)
			textItem02Cost.text = "" + (STARS_FREQ_UP_COST * starsFrequencyLevel) + " coins";

		else textItem02Cost.text = "max level";

		for (i = 0; i < eItem02LevelsRendererList.Length; i++)
        {
            if(i + 1 < starsFrequencyLevel)
                eItem02LevelsRendererList[i].enabled = true;
            
            else eItem02LevelsRendererList[i].enabled = false;
        }

		if(magnetDurationLevel < MAX_POW_LEVEL)
			textItem03Cost.text = "" + (MAGNET_DURATION_UP_COST * magnetDurationLevel) + " coins";
		
		else textItem03Cost.text = "max level";
		
		for (i = 0; i < eItem03LevelsRendererList.Length; i++)
        {
            if(i + 1 < magnetDurationLevel)
                eItem03LevelsRendererList[i].enabled = true;
            
            else eItem03LevelsRendererList[i].enabled = false;
        }

		if(invincibilityDurationLevel < MAX_POW_LEVEL)
            textItem04Cost.text = "" + (INVINCIBILITY_DURATION_UP_COST * invincibilityDurationLevel) + " coins";
		
		else textItem04Cost.text = "max level";
		
		for (i = 0; i < eItem04LevelsRendererList.Length; i++)
        {
            if(i + 1 < invincibilityDurationLevel)
                eItem04LevelsRendererList[i].enabled = true;
            
            else eItem04LevelsRendererList[i].enabled = false;
        }
        
        // Counts reflect purchases at once, because UnlockItem calls this after each one.
        textShopLifeUpCount.text = "[" + lifeCount + "]";
        textShopAvoidCopCount.text = "[" + avoidCopCount + "]";
    }
	
	/// <summary>
	/// Called on every UPDATE frame of the stage and shop screens. A balance above the one last
	/// shown triggers an Android alert with the difference: 1000 shown and 1500 now gives "You
	/// earned 500 Coins!!". A lower balance, such as after a purchase, just updates the labels.
	/// </summary>
	private void UpdateCoinsEarned()
    {
		if(availableCoins != lastAvailableCoins)
		{
			if(availableCoins > lastAvailableCoins)
			{
				if(devicePlatform == PLATFORM_ANDROID)
					EtceteraAndroid.showAlert("New Reward:", "You earned " + (availableCoins - lastAvailableCoins) + " Coins!!", "Ok");
				
				else if(devicePlatform == PLATFORM_IOS)
				{
				}
			}
			
			textCoinsAvailable01.text = "" + availableCoins;
			textCoinsAvailable02.text = "" + availableCoins;
			textCoinsAvailable03.text = "" + availableCoins;
            
            lastAvailableCoins = availableCoins;
		}
    }
	
	/// <summary>
	/// Works in two passes: switches on the objects of loopMainState, then switches off those of
	/// loopPrevState. Callers run it as a screen is entered, so loopPrevState must already name the
	/// screen just left.
	/// </summary>
	private void ActivateUI()
	{
		//ACTIVATE NEW RELATED OBJECTS
        if(loopMainState == SPLASH_STATE)
        {
            eCBGLogoRenderer.gameObject.SetActive(true);
            eCBGNameRenderer.gameObject.SetActive(true);
            bgBlackRenderer.gameObject.SetActive(true);
            
            eCBGLogoRenderer.enabled = false;
            eCBGNameRenderer.enabled = false;
        }
		
        else if(loopMainState == MAIN_STATE)
        {
            eGameTitleRenderer.gameObject.SetActive(true);
            
            bgStaticRenderer.gameObject.SetActive(true);
            
            buttonStartRenderer.gameObject.SetActive(true);
            
            buttonMoreGamesRenderer.gameObject.SetActive(true);
			
			// The social button is shown unless the isSamsungAndroidMarket build has
			// samsungSocialGaming off.
			if(!isSamsungAndroidMarket || samsungSocialGaming)
                buttonSocialGamingRenderer.gameObject.SetActive(true);

            else buttonSocialGamingRenderer.gameObject.SetActive(false);
			
			buttonCreditsRenderer.gameObject.SetActive(true);
			
			// The quit button exists on Android and desktop only.
			if(devicePlatform == PLATFORM_ANDROID || devicePlatform == PLATFORM_DESKTOP)
				buttonQuitRenderer.gameObject.SetActive(true);
			
			else buttonQuitRenderer.gameObject.SetActive(false);
        }
		
        else if(loopMainState == CREDITS_STATE)
        {
			buttonClearDataRenderer.gameObject.SetActive(true);
			buttonHowToOnRenderer.gameObject.SetActive(true);
			buttonMusicOnRenderer.gameObject.SetActive(true);
			buttonSoundOnRenderer.gameObject.SetActive(true);
			
            buttonBack01Renderer.gameObject.SetActive(true);
            
            textGameVersion.gameObject.SetActive(true);
			textSpecialThanks.gameObject.SetActive(true);
            textThankYou_1.gameObject.SetActive(true);
            textThankYou_2.gameObject.SetActive(true);
            textThankYou_3.gameObject.SetActive(true);
			
            // The off markers lie over the toggles and follow the saved settings.
            if(enableHowToPlay == 1)
                buttonHowToOffRenderer.gameObject.SetActive(false);
			
            else buttonHowToOffRenderer.gameObject.SetActive(true);
            
            if(enableMusic == 1)
                buttonMusicOffRenderer.gameObject.SetActive(false);
            
            else buttonMusicOffRenderer.gameObject.SetActive(true);
            
            if(enableSound == 1)
                buttonSoundOffRenderer.gameObject.SetActive(false);
            
            else buttonSoundOffRenderer.gameObject.SetActive(true);
        }
        
        else if(loopMainState == STAGE_STATE)
        {
            eCoin01Renderer.gameObject.SetActive(true);
            
            buttonStage01Renderer.gameObject.SetActive(true);
            buttonStage02Renderer.gameObject.SetActive(true);
            buttonShopRenderer.gameObject.SetActive(true);

            // Free coins come from reward videos, so the isSamsungAndroidMarket build shows this
            // button only with samsungExtraAds.
            if(!isSamsungAndroidMarket || samsungExtraAds)
                buttonFreeCoinsRenderer.gameObject.SetActive(true);
			
			buttonBack02Renderer.gameObject.SetActive(true);

            // Once ads are removed, the button is never shown again.
            if(adsRemoved == false)
                buttonRemoveAdsRenderer.gameObject.SetActive(true);
            
            textCoinsAvailable01.gameObject.SetActive(true);
        }
        
        else if(loopMainState == SHOP_ITEMS_STATE)
        {
            eCoin02Renderer.gameObject.SetActive(true);
			
            buttonItemPurchase01Renderer.gameObject.SetActive(true);
            buttonItemPurchase02Renderer.gameObject.SetActive(true);
            buttonItemPurchase03Renderer.gameObject.SetActive(true);
            buttonItemPurchase04Renderer.gameObject.SetActive(true);
            buttonItemPurchase05Renderer.gameObject.SetActive(true);
            buttonItemPurchase06Renderer.gameObject.SetActive(true);

            if(!isSamsungAndroidMarket)
                buttonBuyCoinsRenderer.gameObject.SetActive(true);

			buttonBack03Renderer.gameObject.SetActive(true);

            textCoinsAvailable02.gameObject.SetActive(true);
        }
        
        else if(loopMainState == SHOP_COINS_STATE)
        {
            eCoin03Renderer.gameObject.SetActive(true);
            
            buttonCoinsPurchase01Renderer.gameObject.SetActive(true);
            buttonCoinsPurchase02Renderer.gameObject.SetActive(true);
            buttonCoinsPurchase03Renderer.gameObject.SetActive(true);
            buttonCoinsPurchase04Renderer.gameObject.SetActive(true);
            buttonCoinsPurchase05Renderer.gameObject.SetActive(true);

            buttonBack04Renderer.gameObject.SetActive(true);

            textCoinsAvailable03.gameObject.SetActive(true);
        }
        
        else if(loopMainState == PLAY_STATE)
        {
            buttonPauseRenderer.gameObject.SetActive(true);
			
			textPlayScore.gameObject.SetActive(true);
			
			textKickMsg.gameObject.SetActive(true);
			textKickScore.gameObject.SetActive(true);
			
			textPlaytimeMsg.gameObject.SetActive(true);
			textPlaytimeScore.gameObject.SetActive(true);
        }
		
        else if(loopMainState == PAUSE_STATE)
        {
            buttonMenu01Renderer.gameObject.SetActive(true);
            buttonResume01Renderer.gameObject.SetActive(true);
            
            textPause.gameObject.SetActive(true);
        }
		
        else if(loopMainState == GAMEOVER_STATE)
        {
			eFrame01Renderer.gameObject.SetActive(true);
			
            buttonMenu02Renderer.gameObject.SetActive(true);
            buttonRetryRenderer.gameObject.SetActive(true);
            
            textGameOver.gameObject.SetActive(true);
			
			textStatBonusPlaytime.gameObject.SetActive(true);
			textStatEnemiesKicked.gameObject.SetActive(true);
			textStatStarsPicked.gameObject.SetActive(true);
			textStatCoinsCollected.gameObject.SetActive(true);
			textStatTotalScore.gameObject.SetActive(true);
        }
		
		///////////////////////////////////////////////////////////////////////////////////
		///////////////////////////////////////////////////////////////////////////////////
		
		//DEACTIVATE UNUSED OBJECTS
        if(loopPrevState == SPLASH_STATE)
        {
            // Objects of the screen just left. The splash logos may already be destroyed, which
            // the null check handles.
            if(eCBGLogoRenderer != null)
            {
                eCBGLogoRenderer.gameObject.SetActive(false);
                eCBGNameRenderer.gameObject.SetActive(false);
            }
        }

        else if(loopPrevState == MAIN_STATE)
        {
            eGameTitleRenderer.gameObject.SetActive(false);
            
            buttonStartRenderer.gameObject.SetActive(false);
            
            buttonMoreGamesRenderer.gameObject.SetActive(false);
			
            buttonSocialGamingRenderer.gameObject.SetActive(false);
			
			buttonCreditsRenderer.gameObject.SetActive(false);
			
			if(devicePlatform == PLATFORM_ANDROID || devicePlatform == PLATFORM_DESKTOP)
				buttonQuitRenderer.gameObject.SetActive(false);
        }
        
        else if(loopPrevState == CREDITS_STATE)
        {
			buttonClearDataRenderer.gameObject.SetActive(false);
			buttonHowToOnRenderer.gameObject.SetActive(false);
			buttonMusicOnRenderer.gameObject.SetActive(false);
			buttonSoundOnRenderer.gameObject.SetActive(false);
			
			buttonBack01Renderer.gameObject.SetActive(false);
			
			textGameVersion.gameObject.SetActive(false);
			textSpecialThanks.gameObject.SetActive(false);
			textThankYou_1.gameObject.SetActive(false);
            textThankYou_2.gameObject.SetActive(false);
            textThankYou_3.gameObject.SetActive(false);
			
			buttonHowToOffRenderer.gameObject.SetActive(false);
			buttonMusicOffRenderer.gameObject.SetActive(false);
			buttonSoundOffRenderer.gameObject.SetActive(false);
        }
        
        else if(loopPrevState == STAGE_STATE)
        {
            eCoin01Renderer.gameObject.SetActive(false);
			
			// The static background stays for menu-to-menu moves and is hidden only when stage
			// select hands over to play.
			if(loopMainState == PLAY_STATE)
            	bgStaticRenderer.gameObject.SetActive(false);
            
            buttonStage01Renderer.gameObject.SetActive(false);
            buttonStage02Renderer.gameObject.SetActive(false);
            buttonShopRenderer.gameObject.SetActive(false);
            buttonFreeCoinsRenderer.gameObject.SetActive(false);
			
			buttonBack02Renderer.gameObject.SetActive(false);

            // With ads removed, RemoveAds has already hidden this button.
            if(adsRemoved == false)
                buttonRemoveAdsRenderer.gameObject.SetActive(false);
            
            textCoinsAvailable01.gameObject.SetActive(false);
        }
        
        else if(loopPrevState == SHOP_ITEMS_STATE)
        {
            eCoin02Renderer.gameObject.SetActive(false);
			
            buttonItemPurchase01Renderer.gameObject.SetActive(false);
            buttonItemPurchase02Renderer.gameObject.SetActive(false);
            buttonItemPurchase03Renderer.gameObject.SetActive(false);
            buttonItemPurchase04Renderer.gameObject.SetActive(false);
            buttonItemPurchase05Renderer.gameObject.SetActive(false);
            buttonItemPurchase06Renderer.gameObject.SetActive(false);

            buttonBuyCoinsRenderer.gameObject.SetActive(false);

            buttonBack03Renderer.gameObject.SetActive(false);

            textCoinsAvailable02.gameObject.SetActive(false);
        }

        else if(loopPrevState == SHOP_COINS_STATE)
        {
            eCoin03Renderer.gameObject.SetActive(false);
            
            buttonCoinsPurchase01Renderer.gameObject.SetActive(false);
            buttonCoinsPurchase02Renderer.gameObject.SetActive(false);
            buttonCoinsPurchase03Renderer.gameObject.SetActive(false);
            buttonCoinsPurchase04Renderer.gameObject.SetActive(false);
            buttonCoinsPurchase05Renderer.gameObject.SetActive(false);
			
			buttonBack04Renderer.gameObject.SetActive(false);
            
            textCoinsAvailable03.gameObject.SetActive(false);
        }
        
        else if(loopPrevState == PLAY_STATE)
        {
            // Leaving play hides every HUD element, including the power-up buttons, their counts
            // and the warning.
            buttonPauseRenderer.gameObject.SetActive(false);
            
            buttonLifeUpInGameRenderer.gameObject.SetActive(false);
			buttonInvincibilityInGameRenderer.gameObject.SetActive(false);
            buttonAvoidCopInGameRenderer.gameObject.SetActive(false);
			
			textPlayScore.gameObject.SetActive(false);
			
			textKickMsg.gameObject.SetActive(false);
			textKickScore.gameObject.SetActive(false);
			
			textPlaytimeMsg.gameObject.SetActive(false);
			textPlaytimeScore.gameObject.SetActive(false);
			
			textWarningScript.gameObject.SetActive(false);
			
			textLifeUpMsg.gameObject.SetActive(false);
			textLifeUpCount.gameObject.SetActive(false);
			textInvincibilityCount.gameObject.SetActive(false);
			textAvoidCopCount.gameObject.SetActive(false);
        }
        
        else if(loopPrevState == PAUSE_STATE)
        {
            buttonMenu01Renderer.gameObject.SetActive(false);
            buttonResume01Renderer.gameObject.SetActive(false);
            
            textPause.gameObject.SetActive(false);
        }
		
        else if(loopPrevState == GAMEOVER_STATE)
        {
			eFrame01Renderer.gameObject.SetActive(false);
			
			buttonMenu02Renderer.gameObject.SetActive(false);
            buttonRetryRenderer.gameObject.SetActive(false);
            
            textGameOver.gameObject.SetActive(false);
			
			textStatBonusPlaytime.gameObject.SetActive(false);
			textStatEnemiesKicked.gameObject.SetActive(false);
			textStatStarsPicked.gameObject.SetActive(false);
			textStatCoinsCollected.gameObject.SetActive(false);
			textStatTotalScore.gameObject.SetActive(false);
        }
	}
	
	/// <summary>
	/// Loads all saved settings and progress into the static fields, creating defaults on first
	/// launch, and saves once at the end.
	/// </summary>
	private void InitUserData()
	{
        // First launch: marks the Tapjoy balance as still to be fetched into the local coins.
        if(PlayerPrefs.GetInt("first_launch", 0) == 0)
        {
            PlayerPrefs.SetInt("first_launch", 1);
            PlayerPrefs.SetInt("need_coins", 1);
        }
		
		enableHowToPlay = PlayerPrefs.GetInt("howToOn", 1);
		enableMusic = PlayerPrefs.GetInt("musicOn", 1);
		enableSound = PlayerPrefs.GetInt("soundOn", 1);
		
		int i = 0;
		bool howToCheck = true;
		
		howToTextsNeededList = new int[HOW_TO_COUNT];
		
        // A stored 1 is treated as 0. If no entry is 0 after that, every page has been switched
        // off, so the tutorial flag is forced off and saved.
        for(i = 0; i < howToTextsNeededList.Length; i++)
        {
            howToTextsNeededList[i] = PlayerPrefs.GetInt("howTo"+ i + "-show", 0);
            
            if(howToTextsNeededList[i] == 1)
                howToTextsNeededList[i] = 0;

            if(howToTextsNeededList[i] == 0)
               howToCheck = false;
        }
        
        if(howToCheck == true)
        {
            enableHowToPlay = 0;
            PlayerPrefs.SetInt("howToOn", enableHowToPlay);
        }
        
        stage01UnlockState = PlayerPrefs.GetInt("stage01UnlockState", 1);
        stage02UnlockState = PlayerPrefs.GetInt("stage02UnlockState", 0);
        
        // Any non-zero value means ads are removed.
        if(PlayerPrefs.GetInt("dmracing_content_1_no.ads", 0) == 0)
            adsRemoved = false;
        
        else adsRemoved = true;
		
        coinsFrequencyLevel = PlayerPrefs.GetInt("coinsFrequencyLevel", 1);
        starsFrequencyLevel = PlayerPrefs.GetInt("starsFrequencyLevel", 1);
        magnetDurationLevel = PlayerPrefs.GetInt("magnetDurationLevel", 1);
        invincibilityDurationLevel = PlayerPrefs.GetInt("invincibilityDurationLevel", 1);
        
        // Starting stock on a first run: 3 life-ups and 4 avoid-cop items.
        lifeCount = PlayerPrefs.GetInt("lifeCount", 3);
        avoidCopCount = PlayerPrefs.GetInt("avoidCopCount", 4);
        
        // A need_coins value of 1 means the fetch is pending; 2 means it is done.
        if(PlayerPrefs.GetInt("need_coins", 0) == 1)
            needFetchingCoins = true;
        
        else needFetchingCoins = false;

        PlayerPrefs.Save();
	}
	
	/// <summary>
	/// Resets settings and tutorial progress but keeps everything earned or bought. After DeleteAll
	/// it writes back the current coins, ad removal, unlocks, upgrade levels and counts, then
	/// InitUserData reloads everything with defaults.
	/// </summary>
	private void ClearUserData()
	{
        // Kept so the first-launch setup does not run again.
        int firstTime = PlayerPrefs.GetInt("first_launch", 1);
        PlayerPrefs.DeleteAll();
        PlayerPrefs.SetInt("first_launch", firstTime);

        // Keeps the pending Tapjoy fetch state as it was.
        if(needFetchingCoins == true)
            PlayerPrefs.SetInt("need_coins", 1);
        
        else PlayerPrefs.SetInt("need_coins", 2);
		
		PlayerPrefs.SetInt("availableCoins", availableCoins);
		
		if(adsRemoved == true)
            PlayerPrefs.SetInt("dmracing_content_1_no.ads", 1);
        
        else PlayerPrefs.SetInt("dmracing_content_1_no.ads", 0);
        
        PlayerPrefs.SetInt("stage01UnlockState", stage01UnlockState);
        PlayerPrefs.SetInt("stage02UnlockState", stage02UnlockState);
        
		PlayerPrefs.SetInt("coinsFrequencyLevel", coinsFrequencyLevel);
		PlayerPrefs.SetInt("starsFrequencyLevel", starsFrequencyLevel);
		PlayerPrefs.SetInt("magnetDurationLevel", magnetDurationLevel);
		PlayerPrefs.SetInt("invincibilityDurationLevel", invincibilityDurationLevel);
		
        PlayerPrefs.SetInt("lifeCount", lifeCount);
        PlayerPrefs.SetInt("avoidCopCount", avoidCopCount);
		
		// The settings keys are gone, so how-to, music and sound all reload as 1 (on).
		InitUserData();
		
		SocialGaming.ClearSocialGamingData();
		
		if(devicePlatform == PLATFORM_ANDROID)
		{
            // Also resets the review prompt's own stored state on Android.
            EtceteraAndroid.resetAskForReview();
		}
		
		else if(devicePlatform == PLATFORM_IOS)
		{
		}
		
		// Hides the off markers for settings that are now on.
		if(enableHowToPlay == 1)
			buttonHowToOffRenderer.gameObject.SetActive(false);
        
		if(enableMusic == 1)
			buttonMusicOffRenderer.gameObject.SetActive(false);
        
		if(enableSound == 1)
			buttonSoundOffRenderer.gameObject.SetActive(false);
		
		// Confirms the reset with menu music and the clear sound, each only when its setting is
		// on.
		if(enableMusic == 1)
			AudioManager.PlayMusic(AudioManager.MENU_MUSIC);
        
		if(enableSound == 1)
			AudioManager.PlaySoundFX(AudioManager.UI_CLEAR_DATA);
    }
	
	/// <summary>
	/// Positions and scales the UI relative to a 3:2 screen. The modifier is the short-to-long
	/// ratio divided by 2/3, times a per-ratio factor, so it is 1 on 3:2 and below 1 on wider
	/// screens.
	/// </summary>
	private void AdjustToCurrentScreen()
	{
		// Example, 1920x1080: 1080 / 1920 = 0.5625, divided by 0.6666667 gives 0.84375.
		// deviceScreenAR 1.77 picks 0.935, so the modifier is about 0.789.
		float currentScreenAR = (yHeight / xWidth);
        float aspectRatioModifier = currentScreenAR / 0.6666667f;
        
        // Ratios not listed, including 1.8 (SCREEN_AR_9_5), keep a factor of 1.
        float smallScreenModifier = 1f;

        if(deviceScreenAR == SCREEN_AR_3_2)
            smallScreenModifier = 1f;

        else if(deviceScreenAR == SCREEN_AR_4_3)
            smallScreenModifier = 0.9f;

        else if(deviceScreenAR == SCREEN_AR_16_10)
            smallScreenModifier = 0.97f;

        else if(deviceScreenAR == SCREEN_AR_5_3)
            smallScreenModifier = 0.95f;

        else if(deviceScreenAR == SCREEN_AR_5_3_B)
            smallScreenModifier = 0.945f;

        else if(deviceScreenAR == SCREEN_AR_16_9)
            smallScreenModifier = 0.935f;

        aspectRatioModifier = aspectRatioModifier * smallScreenModifier;
        
		// Uniform scale: 14 × 0.789 ≈ 11.0 on 16:9.
		eGameTitleRenderer.transform.localScale = new Vector3(14 * aspectRatioModifier, 14 * aspectRatioModifier, 14 * aspectRatioModifier);
		
		// The background never goes below scale 23 and grows only when the modifier is above 1. On
		// 1024x768: 0.75 / 0.6666667 × 0.9 = 1.0125, giving a scale of 23.29.
		if(23 * aspectRatioModifier >= 23)
            bgStaticRenderer.transform.localScale = new Vector3(23 * aspectRatioModifier, 23 * aspectRatioModifier, 23 * aspectRatioModifier);
        
        else bgStaticRenderer.transform.localScale = new Vector3(23, 23, 23);
        
		if(devicePlatform == PLATFORM_ANDROID || devicePlatform == PLATFORM_DESKTOP)
		{
            // Most X offsets from here on are multiplied by the modifier, while Y offsets stay
            // fixed.
            buttonCreditsRenderer.transform.localPosition = new Vector3(-0.070f * aspectRatioModifier, -0.235f, 0);
            buttonMoreGamesRenderer.transform.localPosition = new Vector3(0.070f * aspectRatioModifier, -0.235f, 0);
            buttonSocialGamingRenderer.transform.localPosition = new Vector3(0.140f * aspectRatioModifier, -0.14f, 0);
            buttonQuitRenderer.transform.localPosition = new Vector3(-0.140f * aspectRatioModifier, -0.14f, 0);
        }
        
		else if(devicePlatform == PLATFORM_IOS)
		{
            // iOS puts three bottom buttons in one row and places no quit button.
            buttonCreditsRenderer.transform.localPosition = new Vector3(0 * aspectRatioModifier, -0.235f, 0);
            buttonMoreGamesRenderer.transform.localPosition = new Vector3(-0.130f * aspectRatioModifier, -0.235f, 0);
            buttonSocialGamingRenderer.transform.localPosition = new Vector3(0.130f * aspectRatioModifier, -0.235f, 0);
		}
        
		buttonClearDataRenderer.transform.localPosition = new Vector3(0 * aspectRatioModifier, -0.005f, 0);
		buttonHowToOnRenderer.transform.localPosition = new Vector3(0.120f * aspectRatioModifier, -0.070f, 0);
        buttonMusicOnRenderer.transform.localPosition = new Vector3(-0.120f * aspectRatioModifier, -0.070f, 0);
		buttonSoundOnRenderer.transform.localPosition = new Vector3(0 * aspectRatioModifier, -0.120f, 0);
		
        buttonBack01Renderer.transform.localPosition = new Vector3(0.120f * aspectRatioModifier, -0.230f, 0);
		buttonBack02Renderer.transform.localPosition = new Vector3(0.120f * aspectRatioModifier, -0.230f, 0);
		buttonBack03Renderer.transform.localPosition = new Vector3(0.120f * aspectRatioModifier, -0.230f, 0);
        buttonBack04Renderer.transform.localPosition = new Vector3(0.120f * aspectRatioModifier, -0.230f, 0);

        buttonRemoveAdsRenderer.transform.localPosition = new Vector3(-0.064f * aspectRatioModifier, -0.22f, 0);
        buttonRemoveAdsRenderer.transform.localScale = new Vector3(7 * aspectRatioModifier, 7 * aspectRatioModifier, 7 * aspectRatioModifier);

		buttonBuyCoinsRenderer.transform.localPosition = new Vector3(-0.064f * aspectRatioModifier, -0.225f, 0);
        buttonBuyCoinsRenderer.transform.localScale = new Vector3(7 * aspectRatioModifier, 7 * aspectRatioModifier, 7 * aspectRatioModifier);

        buttonStage01Renderer.transform.localScale = new Vector3(14 * aspectRatioModifier, 3.5f * aspectRatioModifier, 3.5f * aspectRatioModifier);
        buttonStage02Renderer.transform.localScale = new Vector3(14 * aspectRatioModifier, 3.5f * aspectRatioModifier, 3.5f * aspectRatioModifier);
        buttonShopRenderer.transform.localScale = new Vector3(14 * aspectRatioModifier, 3.5f * aspectRatioModifier, 3.5f * aspectRatioModifier);
        buttonFreeCoinsRenderer.transform.localScale = new Vector3(14 * aspectRatioModifier, 3.5f * aspectRatioModifier, 3.5f * aspectRatioModifier);

		textGameVersion.transform.localPosition = new Vector3(-0.140f * aspectRatioModifier, -0.270f, 0);
        
        gameoverScreenTransitionScript.transform.localScale = new Vector3(1 * aspectRatioModifier, 1 * aspectRatioModifier, 1 * aspectRatioModifier);
        
        eCoinInGameRenderer.transform.localPosition = new Vector3(-0.165f * aspectRatioModifier, 0.23f, 0);
        
		buttonMenu01Renderer.transform.localPosition = new Vector3(0.130f * aspectRatioModifier, -0.15f, 0);
        buttonMenu02Renderer.transform.localPosition = new Vector3(0.130f * aspectRatioModifier, -0.15f, 0);

        buttonResume01Renderer.transform.localPosition = new Vector3(-0.130f * aspectRatioModifier, -0.15f, 0);
        buttonResume02Renderer.transform.localPosition = new Vector3(-0.130f * aspectRatioModifier, -0.16f, 0);
        buttonRetryRenderer.transform.localPosition = new Vector3(-0.130f * aspectRatioModifier, -0.15f, 0);
        
        buttonPauseRenderer.transform.localPosition = new Vector3(0.170f * aspectRatioModifier, 0.265f, 0);

        buttonLifeUpInGameRenderer.transform.localPosition = new Vector3(0 * aspectRatioModifier, 0.13f, 0);
        buttonInvincibilityInGameRenderer.transform.localPosition = new Vector3(-0.160f * aspectRatioModifier, 0.13f, 0);

        buttonAvoidCopInGameRenderer.transform.localPosition = new Vector3(0.150f * aspectRatioModifier, 0.18f, 0);
		
        textPlayScore.transform.localPosition = new Vector3(-0.190f * aspectRatioModifier, 0.265f, 0);
		
		textKickMsg.transform.localPosition = new Vector3(0 * aspectRatioModifier, -0.035f, 0);
		textKickScore.transform.localPosition = new Vector3(0 * aspectRatioModifier, -0.075f, 0);
		
		textPlaytimeMsg.transform.localPosition = new Vector3(0 * aspectRatioModifier, -0.035f, 0);
		textPlaytimeScore.transform.localPosition = new Vector3(0 * aspectRatioModifier, -0.075f, 0);
		
		textCoinsCount.transform.localPosition = new Vector3(-0.165f * aspectRatioModifier, 0.210f, 0);
		
		textLifeUpMsg.transform.localPosition = new Vector3(0 * aspectRatioModifier, 0.2f, 0);
		textLifeUpCount.transform.localPosition = new Vector3(0 * aspectRatioModifier, 0.09f, 0);
		textInvincibilityCount.transform.localPosition = new Vector3(-0.175f * aspectRatioModifier, 0.09f, 0);
		textAvoidCopCount.transform.localPosition = new Vector3(0.155f * aspectRatioModifier, 0.135f, 0);
		
		textStatBonusPlaytime.transform.localPosition = new Vector3(0 * aspectRatioModifier, 0.140f, 0);
		textStatEnemiesKicked.transform.localPosition = new Vector3(0 * aspectRatioModifier, 0.100f, 0);
        textStatStarsPicked.transform.localPosition = new Vector3(0 * aspectRatioModifier, 0.06f, 0);
        textStatCoinsCollected.transform.localPosition = new Vector3(0 * aspectRatioModifier, -0.010f, 0);
        textStatTotalScore.transform.localPosition = new Vector3(0 * aspectRatioModifier, -0.050f, 0);
        
        // Must come after all the positions and scales above, because the title shake and the
        // button pulses animate around these values.
        defaultGameTitlePos = eGameTitleRenderer.transform.localPosition;
        defaultRemoveAdsButtonScale = buttonRemoveAdsRenderer.transform.localScale;
        defaultBuyCoinsButtonScale = buttonBuyCoinsRenderer.transform.localScale;

		// On 16:9 this is 0.175 × 0.789 ≈ 0.138.
		WARNING_TEXT_X_POS = 0.175f * aspectRatioModifier;
        
        // On 3:2 and 4:3 the pulse size takes the full modifier; other ratios halve it. Example: 1
        // × 0.789 × 0.5 ≈ 0.39 on 16:9.
        if(deviceScreenAR == SCREEN_AR_3_2 || deviceScreenAR == SCREEN_AR_4_3)
            BALOON_BTN_MAX_SCALE = BALOON_BTN_MAX_SCALE * aspectRatioModifier;
        
		else BALOON_BTN_MAX_SCALE = BALOON_BTN_MAX_SCALE * aspectRatioModifier * 0.5f;

        // On the other ratios, both pulsing buttons also shift left by 0.004 × modifier.
        if(deviceScreenAR != SCREEN_AR_3_2 && deviceScreenAR != SCREEN_AR_4_3)
        {
            Vector3 removeAdsPos = buttonRemoveAdsRenderer.transform.localPosition;
            removeAdsPos.x = removeAdsPos.x - (0.004f * aspectRatioModifier);
            buttonRemoveAdsRenderer.transform.localPosition = removeAdsPos;
            
            Vector3 buyCoinsPos = buttonBuyCoinsRenderer.transform.localPosition;
            buyCoinsPos.x = buyCoinsPos.x - (0.004f * aspectRatioModifier);
            buttonBuyCoinsRenderer.transform.localPosition = buyCoinsPos;
        }
	}
	
	/// <summary>
	/// show false hides the banner if one exists. show true, with network available, creates the
	/// banner on Android the first time (sized by isTablet) and unhides it later. A positive
	/// waitTime delays the work, and the call is dropped if the main state changed while waiting,
	/// so a delayed hide cannot act on a later screen.
	/// </summary>
	private IEnumerator ShowBannerAd(bool show, float waitTime)
	{
		if(waitTime > 0)
		{
            int currentMainState = loopMainState;
			yield return new WaitForSeconds(waitTime);
			
			if(currentMainState != loopMainState)
				yield break;
		}
		
		if(show == false)
		{
			if(devicePlatform == PLATFORM_ANDROID && isBannerCreated == true)
			{
                AdMobAndroid.hideBanner(true);
			}
			
			else if(devicePlatform == PLATFORM_IOS && isBannerCreated == true)
			{
			}
		}
		
		else if(Application.internetReachability != NetworkReachability.NotReachable)
		{
			if(devicePlatform == PLATFORM_ANDROID && isBannerCreated == false)
			{
				isBannerCreated = true;

                if(isTablet == false)
					AdMobAndroid.createBanner(AdMobAndroidAd.phone_320x50, AdMobAdPlacement.BottomCenter);
				
				else AdMobAndroid.createBanner(AdMobAndroidAd.tablet_728x90, AdMobAdPlacement.BottomCenter);
			}

			else if(devicePlatform == PLATFORM_ANDROID && isBannerCreated == true)
			{
				// As used in this method, hideBanner(true) hides the banner and hideBanner(false)
				// shows it again.
				AdMobAndroid.hideBanner(false);
			}
			
			else if(devicePlatform == PLATFORM_IOS && isBannerCreated == false)
            {
            }
		}
	}
    
    /// <summary>
    /// Called at pacing opportunities; it acts only on mobile. If no ad is pending in the cycle and
    /// the timer is idle or has reached 100 seconds, it requests an ad from the chosen service,
    /// sets the count to 1 and starts the timer. Otherwise it advances the count and resets it to 0
    /// once it exceeds currentFrequency. Example with frequency 2: call 1 requests an ad and sets
    /// 1, call 2 sets 2, call 3 sets 3 then 0, and call 4 may request again if 100 seconds have
    /// passed.
    /// </summary>
    private void ShowExtraInterstitialAd(int serviceType, float currentFrequency)
    {
        if(devicePlatform == PLATFORM_IOS || devicePlatform == PLATFORM_ANDROID)
        {
            if(interstitialShowInterval == 0)
            {
                if(interstitialTimer == -1 || (interstitialTimer != -1 && interstitialTimer >= INTERSTITIAL_TTL))
                {
                    interstitialShowInterval ++;
                    interstitialTimer = 0;

                    if(serviceType == TAPJOY)
                        TapjoyPlugin.GetFullScreenAd();
                    
                    else if(serviceType == REVMOB)
                    {
                    }
                    
                    else if(serviceType == CHARTBOOST)
                    {
                        // Shows a cached ChartBoost ad, or starts caching one;
                        // DidCacheInterstitialEvent shows it when it arrives.
                        if(ChartBoostAndroid.hasCachedInterstitial(null) == false)
                            ChartBoostAndroid.cacheInterstitial(null);
                        
                        else ChartBoostAndroid.showInterstitial(null);
                    }
                    
                    else if(serviceType == APPFLOOD)
                        AppFlood.Preload(AppFlood.AD_FULLSCREEN, gameObject.name, "LoadedAppFloodAd");
                    
                    else if(serviceType == HEYZAP)
                    {
                    }
                    
                    // Returns so the call that requested an ad does not also advance the count.
                    return;
                }
            }
            
            if(interstitialShowInterval > 0)
            {
                interstitialShowInterval ++;

                if(interstitialShowInterval > currentFrequency)
                    interstitialShowInterval = 0;
            }
        }
    }
	
	private void AntiPiracyCheck()
	{
	}
	
	/// <summary>
	/// Credits a consumed coin pack. The balance is reloaded from PlayerPrefs before adding, so the
	/// saved value is the base, and the same amount is awarded on Tapjoy to keep the two balances
	/// in step. An unknown product id adds nothing but is still saved.
	/// </summary>
	private void CompletePurchase(string productId)
	{
		availableCoins = PlayerPrefs.GetInt("availableCoins", 0);
		
		if(productId == "dmracing_buy.coins.01")
        {
            availableCoins += 5000;
            TapjoyPlugin.AwardTapPoints(5000);
        }
		
		else if(productId == "dmracing_buy.coins.02")
        {
            availableCoins += 15000;
            TapjoyPlugin.AwardTapPoints(15000);
        }
		
		else if(productId == "dmracing_buy.coins.03")
        {
            availableCoins += 40000;
            TapjoyPlugin.AwardTapPoints(40000);
        }
		
		else if(productId == "dmracing_buy.coins.04")
        {
            availableCoins += 100000;
            TapjoyPlugin.AwardTapPoints(100000);
        }
		
		else if(productId == "dmracing_buy.coins.05")
        {
            availableCoins += 250000;
            TapjoyPlugin.AwardTapPoints(250000);
        }

        PlayerPrefs.SetInt("availableCoins", availableCoins);
        PlayerPrefs.Save();
	}
    
    /// <summary>
    /// Turns ads off for good on Android and desktop: the flag is saved, Android's banner is
    /// destroyed, and the remove-ads button is hidden if the stage screen is showing.
    /// </summary>
    private void RemoveAds()
	{
		if(devicePlatform == PLATFORM_ANDROID)
		{
			adsRemoved = true;
			
            PlayerPrefs.SetInt("dmracing_content_1_no.ads", 1);
            PlayerPrefs.Save();
			
			if(isBannerCreated == true)
			{
				isBannerCreated = false;
				
				AdMobAndroid.destroyBanner();
			}

            if(loopMainState == STAGE_STATE)
                buttonRemoveAdsRenderer.gameObject.SetActive(false);
		}
		
		else if(devicePlatform == PLATFORM_IOS)
		{
		}

		else if(devicePlatform == PLATFORM_DESKTOP)
		{
            adsRemoved = true;

            PlayerPrefs.SetInt("dmracing_content_1_no.ads", 1);
            PlayerPrefs.Save();

            if(loopMainState == STAGE_STATE)
                buttonRemoveAdsRenderer.gameObject.SetActive(false);
		}
	}
    
    /// <summary>
    /// Unlocks stage 2 once; later calls do nothing. The stage button is refreshed at once.
    /// </summary>
    private void UnlockAdvancedMode()
    {
        if(stage02UnlockState == 0)
        {
            stage02UnlockState = 1;
            PlayerPrefs.SetInt("stage02UnlockState", stage02UnlockState);
            PlayerPrefs.Save();
            
            UpdateStagesUI();
        }
    }
    
    /// <summary>
    /// Applies one purchase or reward; the caller must check that the player can afford it. With
    /// spendCoins true, the price is taken first at the current level, then the item is granted and
    /// saved and the shop is refreshed. Example: at magnetDurationLevel 2, 750 × 2 = 1500 coins are
    /// taken and the level becomes 3. The balance is saved at the end for every itemId, including
    /// unknown ones.
    /// </summary>
    public virtual void UnlockItem(int itemId, bool spendCoins)
    {
        if(itemId == COINS_FREQ_UP_REQUEST)
        {
            if(coinsFrequencyLevel < MAX_POW_LEVEL)
            {
                if(spendCoins == true)
                    availableCoins -= COINS_FREQ_UP_COST * coinsFrequencyLevel;
                
                coinsFrequencyLevel ++;
                
                PlayerPrefs.SetInt("coinsFrequencyLevel", coinsFrequencyLevel);
                PlayerPrefs.Save();
                UpdateShopUI();
            }
        }
        
        else if(itemId == STARS_FREQ_UP_REQUEST)
        {
            if(starsFrequencyLevel < MAX_POW_LEVEL)
            {
                if(spendCoins == true)
                    availableCoins -= STARS_FREQ_UP_COST * starsFrequencyLevel;
                
                starsFrequencyLevel ++;
                
                PlayerPrefs.SetInt("starsFrequencyLevel", starsFrequencyLevel);
                PlayerPrefs.Save();
                UpdateShopUI();
            }
        }
        
        else if(itemId == MAGNET_DURATION_UP_REQUEST)
        {
            if(magnetDurationLevel < MAX_POW_LEVEL)
            {
                if(spendCoins == true)
                    availableCoins -= MAGNET_DURATION_UP_COST * magnetDurationLevel;
                
                magnetDurationLevel ++;
                
                PlayerPrefs.SetInt("magnetDurationLevel", magnetDurationLevel);
                PlayerPrefs.Save();
                UpdateShopUI();
            }
        }
        
        else if(itemId == INVINCIBILITY_DURATION_UP_REQUEST)
        {
            if(invincibilityDurationLevel < MAX_POW_LEVEL)
            {
                if(spendCoins == true)
                    availableCoins -= INVINCIBILITY_DURATION_UP_COST * invincibilityDurationLevel;
                
                invincibilityDurationLevel ++;
                
                PlayerPrefs.SetInt("invincibilityDurationLevel", invincibilityDurationLevel);
                PlayerPrefs.Save();
                UpdateShopUI();
            }
        }
        
        else if(itemId == LIFE_UP_REQUEST)
        {
            // There is no cap here; the item shop stops at 9.
            if(spendCoins == true)
                availableCoins -= LIFE_UP_COST;

            lifeCount ++;

            PlayerPrefs.SetInt("lifeCount", lifeCount);
            PlayerPrefs.Save();
            UpdateShopUI();
        }
        
        else if(itemId == AVOID_COP_UP_REQUEST)
        {
            if(spendCoins == true)
                availableCoins -= AVOID_COP_UP_COST;
            
            avoidCopCount ++;
            
            PlayerPrefs.SetInt("avoidCopCount", avoidCopCount);
            PlayerPrefs.Save();
            UpdateShopUI();
        }
		
		else if(itemId == REMOVE_ADS_REQUEST)
        {
			if(spendCoins == true)
            	availableCoins -= REMOVE_ADS_COST;
			
			RemoveAds();
		}
		
		else if(itemId == UNLOCK_STAGE_02_REQUEST)
        {
			if(spendCoins == true)
            	availableCoins -= UNLOCK_STAGE_02_COST;
			
			UnlockAdvancedMode();
		}
        
        PlayerPrefs.SetInt("availableCoins", availableCoins);
        PlayerPrefs.Save();
    }

	/// <summary>
	/// Receives the label of the pressed alert button. The strings must match the labels passed to
	/// showAlert in this class, and a label not listed here is ignored.
	/// </summary>
	private void AlertButtonClickedEvent(string positiveButton)
	{
        if(positiveButton == "Quit")
            Application.Quit();

       else if(positiveButton == "Retry")
		{
            AntiPiracyCheck();
			timer1 = 0;
		}
		
		else if(positiveButton == "Clear")
        {
            ClearUserData();
        }
		
		else if(positiveButton == "Remove Now!")
        {
            // UnlockItem takes the 40000 coins locally; the Tapjoy balance is then lowered by the
            // same amount.
            UnlockItem(REMOVE_ADS_REQUEST, true);
            TapjoyPlugin.SpendTapPoints(REMOVE_ADS_COST);
        }
		
		else if(positiveButton == "Unlock Now!")
        {
            // Same pattern for stage 2: the coins are taken locally first, then on Tapjoy.
            UnlockItem(UNLOCK_STAGE_02_REQUEST, true);
            TapjoyPlugin.SpendTapPoints(UNLOCK_STAGE_02_COST);
        }
        
        else if(positiveButton == "Get Coins!")
		{
            // Reached from the item shop's "Need more Coins?" alert, so it runs the same
            // transition as the buy-coins button.
            buttonBuyCoinsScript.Init(0);

            shopItemsScreenTransitionScript.Init(ScreenTransition.START_FADE_OUT, 0, 2.5f, 0);

            loopSubState = EXIT_STATE;
            loopNewState = SHOP_COINS_STATE;
		}
    }

    /// <summary>
    /// Billing is available: enables the coin pack buttons and queries the five product ids, which
    /// also turns up purchases not yet consumed.
    /// </summary>
    private void BillingSupportedEvent()
    {
        isInAppBillingSupported = true;
        
        string[] productList = new string[5];
        productList[0] = "dmracing_buy.coins.01";
        productList[1] = "dmracing_buy.coins.02";
        productList[2] = "dmracing_buy.coins.03";
        productList[3] = "dmracing_buy.coins.04";
        productList[4] = "dmracing_buy.coins.05";

        GoogleIAB.queryInventory(productList);
    }

    /// <summary>
    /// Consumes every purchase still in the Purchased state. Each consume ends in
    /// ConsumePurchaseSucceededEvent, which credits the coins, so purchases interrupted earlier are
    /// completed once billing starts.
    /// </summary>
    private void QueryInventorySucceededEvent(List<GooglePurchase> productList, List<GoogleSkuInfo> skuList)
    {
        foreach(GooglePurchase productItem in productList)
        {
            if(productItem.purchaseState == GooglePurchase.GooglePurchaseState.Purchased)
            {
                GoogleIAB.consumeProduct(productItem.productId);
            }
        }
    }

    /// <summary>
    /// Coins are not credited here; consuming the product triggers the credit.
    /// </summary>
    private void PurchaseSucceededEvent(GooglePurchase transaction)
    {
        GoogleIAB.consumeProduct(transaction.productId);

        EtceteraAndroid.showAlert("Purchase Done", "Your recent purchased item has been received!", "Ok");
    }

    /// <summary>
    /// Only informs the player; no balance or state changes.
    /// </summary>
    private void PurchaseFailedEvent(string error)
    {
        EtceteraAndroid.showAlert("Purchase Failed", "Your recent purchase has failed! Please try later.", "Ok");
    }

	/// <summary>
	/// The only place where coins from a store purchase are added.
	/// </summary>
	public virtual void ConsumePurchaseSucceededEvent(GooglePurchase transaction)
    {
        CompletePurchase(transaction.productId);
	}
    
	public virtual void ConsumePurchaseFailedEvent(string error)
    {
	}
	
	/// <summary>
	/// A ChartBoost ad is ready. It is shown unless a stage is actively playing; in that case it is
	/// not shown and pacing is reset, so the next opportunity can request again.
	/// </summary>
	private void DidCacheInterstitialEvent(string location)
    {
		if(loopMainState != PLAY_STATE || (loopMainState == PLAY_STATE && StageHandler.stageState != StageHandler.UPDATING))
			ChartBoostAndroid.showInterstitial(null);
        
        else if(devicePlatform == PLATFORM_IOS || devicePlatform == PLATFORM_ANDROID)
        {
            interstitialShowInterval = 0;
            interstitialTimer = -1;
        }
	}
    
    /// <summary>
    /// ChartBoost failed. Outside active play this falls back to an AppFlood ad; during active play
    /// it resets pacing.
    /// </summary>
    private void DidFailToLoadInterstitialEvent(string location)
    {
        if(loopMainState != PLAY_STATE || (loopMainState == PLAY_STATE && StageHandler.stageState != StageHandler.UPDATING))
            AppFlood.Preload(AppFlood.AD_FULLSCREEN, gameObject.name, "LoadedAppFloodAd");
        
        else if(devicePlatform == PLATFORM_IOS || devicePlatform == PLATFORM_ANDROID)
        {
            interstitialShowInterval = 0;
            interstitialTimer = -1;
        }
    }
	
	/// <summary>
	/// Shows the more-games list only if the player asked and the main menu is still up, then
	/// re-caches it.
	/// </summary>
	private void DidCacheMoreAppsEvent()
    {
        if(requestMoreApps == false)
            return;
        
        if(loopMainState == MAIN_STATE)
            ChartBoostAndroid.showMoreApps();
        
        ChartBoostAndroid.cacheMoreApps();
        
        requestMoreApps = false;
		ChartBoostAndroid.cacheMoreApps();
	}
    
    /// <summary>
    /// If the list could not load and the player is still waiting on the main menu, a store page
    /// opens instead.
    /// </summary>
    private void DidFailToLoadMoreAppsEvent()
    {
        if(requestMoreApps == true && loopMainState == MAIN_STATE)
        {
            if(!isSamsungAndroidMarket)
                AndroidStoreFacade.OpenAndroidStore("market://search?q=pub:\"CyroLin Games\"");
            
            else AndroidStoreFacade.OpenAndroidStore("samsungapps://SellerDetail/YOUR_SELLER_ID");
        }
        
        // Cleared in every case, so one tap leads to at most one fallback.
        requestMoreApps = false;
    }
	
	/// <summary>
	/// Called by name from AppFlood's preload. Shows the ad outside active play.
	/// </summary>
	public virtual void LoadedAppFloodAd()
	{
		if(loopMainState != PLAY_STATE || (loopMainState == PLAY_STATE && StageHandler.stageState != StageHandler.UPDATING))
            AppFlood.ShowFullScreen();
    }
    
    /// <summary>
    /// A Tapjoy ad is ready. It is shown outside active play; otherwise pacing is reset.
    /// </summary>
    public virtual void FullScreenAdLoaded(string message)
    { 
		if(loopMainState != PLAY_STATE || (loopMainState == PLAY_STATE && StageHandler.stageState != StageHandler.UPDATING))
        	TapjoyPlugin.ShowFullScreenAd();
        
        else if(devicePlatform == PLATFORM_IOS || devicePlatform == PLATFORM_ANDROID)
        {
            interstitialShowInterval = 0;
            interstitialTimer = -1;
        }
	}
	
	/// <summary>
	/// The Tapjoy ad failed. Outside active play this falls back to ChartBoost; otherwise it resets
	/// pacing.
	/// </summary>
	public virtual void FullScreenAdError(string message)
    { 
		if(loopMainState != PLAY_STATE || (loopMainState == PLAY_STATE && StageHandler.stageState != StageHandler.UPDATING))
        {
			if(ChartBoostAndroid.hasCachedInterstitial(null) == false)
				ChartBoostAndroid.cacheInterstitial(null);
        
			else ChartBoostAndroid.showInterstitial(null);
		}
        
        else if(devicePlatform == PLATFORM_IOS || devicePlatform == PLATFORM_ANDROID)
        {
            interstitialShowInterval = 0;
            interstitialTimer = -1;
        }
	}
	
	/// <summary>
	/// Success and failure both lead to a single balance request, guarded by tapjoyConnectCalled.
	/// </summary>
	public virtual void TapjoyConnectSuccess(string message)
    {
		if(tapjoyConnectCalled == false)
        {
			tapjoyConnectCalled = true;
			TapjoyPlugin.GetTapPoints();
		}
	}
	
	public virtual void TapjoyConnectFail(string message)
    {
		if(tapjoyConnectCalled == false)
        {
			tapjoyConnectCalled = true;
			TapjoyPlugin.GetTapPoints();
		}
	}
	
	/// <summary>
	/// Applies only the first Tapjoy balance. On a pending first fetch, the server points are added
	/// to the local coins. Otherwise the saved local coins win and the server is adjusted toward
	/// them: 1200 saved against 1000 on the server awards 200, and 800 saved spends 200. The result
	/// is saved and written to every label.
	/// </summary>
	public virtual void TapPointsLoaded(string message)
    {
		if(tapjoyConnectCalled == false || (tapjoyConnectCalled == true && tapjoyLoadCalled == true))
			return;
        
		// The message must be a plain integer. Otherwise int.Parse throws, and everything after
		// it, including setting tapjoyLoadCalled, is skipped.
		int tapjoyPoints = int.Parse(message);
        
		if(needFetchingCoins == true)
        {
            availableCoins += tapjoyPoints;
            
            needFetchingCoins = false;
            
            PlayerPrefs.SetInt("need_coins", 2);
        }
        
        else
        {
            availableCoins = PlayerPrefs.GetInt("availableCoins", 0);
            
            if(availableCoins > tapjoyPoints)
                TapjoyPlugin.AwardTapPoints(availableCoins - tapjoyPoints);
            
			else if(availableCoins < tapjoyPoints)
				TapjoyPlugin.SpendTapPoints(tapjoyPoints - availableCoins);
        }
        
		PlayerPrefs.SetInt("availableCoins", availableCoins);
		PlayerPrefs.Save();
		
		textCoinsAvailable01.text = "" + availableCoins;
		textCoinsAvailable02.text = "" + availableCoins;
		textCoinsAvailable03.text = "" + availableCoins;
        
        lastAvailableCoins = availableCoins;
        
        tapjoyLoadCalled = true;
	}
	
	/// <summary>
	/// Without a server balance, the saved coins are shown, and any later balance result is
	/// ignored.
	/// </summary>
	public virtual void TapPointsLoadedError(string message)
    {
		if(tapjoyConnectCalled == false || (tapjoyConnectCalled == true && tapjoyLoadCalled == true))
			return;
        
		availableCoins = PlayerPrefs.GetInt("availableCoins", 0);
		
		textCoinsAvailable01.text = "" + availableCoins;
		textCoinsAvailable02.text = "" + availableCoins;
        textCoinsAvailable03.text = "" + availableCoins;
        
        lastAvailableCoins = availableCoins;
		
		tapjoyLoadCalled = true;
	}
	
	/// <summary>
	/// Reward video result. On success the amount is added to the saved balance, mirrored on Tapjoy
	/// and saved. lastAvailableCoins is left alone, so the next UpdateCoinsEarned on a stage or
	/// shop screen announces the gain.
	/// </summary>
	public virtual void OnV4VCResult(bool success, string name, int amount)
    {
		if(success)
        {
			availableCoins = PlayerPrefs.GetInt("availableCoins", 0);
			availableCoins += amount;
			
			TapjoyPlugin.AwardTapPoints(amount);
			
			PlayerPrefs.SetInt("availableCoins", availableCoins);
			PlayerPrefs.Save();
		}
	}
	
	/// <summary>
	/// iOS only, with music on: the music pauses while a video plays.
	/// </summary>
	public virtual void OnVideoStarted()
    {
		if(devicePlatform == PLATFORM_IOS && enableMusic == 1)
			AudioManager.PauseMusic();
	}
	
	/// <summary>
	/// Resumes the right track: menu music outside play, in-game music in play and game over, and
	/// nothing while paused.
	/// </summary>
	public virtual void OnVideoFinished()
    { 
		if(devicePlatform == PLATFORM_IOS && enableMusic == 1)
        {
			if(loopMainState != PLAY_STATE && loopMainState != GAMEOVER_STATE && loopMainState != PAUSE_STATE)
				AudioManager.PlayMusic(AudioManager.MENU_MUSIC);
			
            else if(loopMainState != PAUSE_STATE)
                AudioManager.PlayMusic(AudioManager.INGAME_MUSIC);
		}
	}
	
	public virtual void Main()
    {
	}
}
