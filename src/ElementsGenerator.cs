/*
 * Spawns and recycles the traffic, biker rivals, cops, coins, stars and magnets around a moving
 * camera in a three-lane scene. Init builds fixed-size pools of instantiated prefabs and parents
 * them to this object. Once per frame, Update measures how far the camera has moved in z since
 * each kind of element was last placed. Past a threshold it takes a free pooled element and places
 * it DEFAULT_ELEMENTS_POS_FACTOR units below the camera's z. Per-lane spacing state decides when
 * each lane may take its next vehicle, and coins go only into lanes that sit between vehicles;
 * Clear resets all state and drops the pools, so Init must run again before Update.
 */
using System;

[Serializable]
public class ElementsGenerator : UnityEngine.MonoBehaviour
{
	/// <summary>
	/// Every spawn in Update is placed at the camera's z minus this value, so 80 units away along
	/// z. The coin code also uses 0.65 of it (52) as its snap threshold.
	/// </summary>
	[NonSerialized]
	public static float DEFAULT_ELEMENTS_POS_FACTOR = 80f;

	[NonSerialized]
	public static float DEFAULT_BIKER_RIVAL_GEN_DIST = 500f;

	[NonSerialized]
	public static float DEFAULT_BIKER_COP_GEN_DIST = 400f;

	[NonSerialized]
	public static float DEFAULT_COINS_GEN_DIST = 250f;

	[NonSerialized]
	public static float DEFAULT_STARS_GEN_DIST = 1000f;

	[NonSerialized]
	public static float DEFAULT_MAGNETS_GEN_DIST = 1500f;

	[NonSerialized]
	public static float DEFAULT_COINS_GEN_LENGHT = 130f;

	/// <summary>
	/// Base gap added to every lane's spacing sum in Update. The coin lane test also uses it: times
	/// 5 (30) as the clearance after a vehicle, and times 2 (12) as the margin before the next
	/// vehicle is due.
	/// </summary>
	[NonSerialized]
	public static float DEFAULT_DIST_BTW_VEHICLES = 6f;

	/// <summary>
	/// Base coin spacing. Update adds 9 - 1.5 * coinsFrequencyLevel to it, so level 2 gives 4 + 6 =
	/// 10 units between coins.
	/// </summary>
	[NonSerialized]
	public static float DEFAULT_DIST_BTW_BONUSES = 4f;

	/// <summary>
	/// Lane ids used by currentEmptyLane and lastEmptyLane. NO_LANE means no lane is being held
	/// empty.
	/// </summary>
	[NonSerialized]
	public static int NO_LANE = -1;

	[NonSerialized]
	public static int LEFT_LANE = 0;

	[NonSerialized]
	public static int RIGHT_LANE = 1;

	[NonSerialized]
	public static int MIDDLE_LANE = 2;

	/// <summary>
	/// Next-vehicle type codes for each lane. NEXT_NONE means the type is rolled fresh when the
	/// lane next fires.
	/// </summary>
	[NonSerialized]
	public static int NEXT_NONE = -1;

	[NonSerialized]
	public static int NEXT_BASIC_CAR = 0;

	[NonSerialized]
	public static int NEXT_SPORT_CAR = 1;

	[NonSerialized]
	public static int NEXT_VAN = 2;

	[NonSerialized]
	public static int NEXT_TRUCK = 3;

	/// <summary>
	/// Biker codes stored in currentBiker and nextBiker.
	/// </summary>
	[NonSerialized]
	public static int BIKER_NONE = -1;

	[NonSerialized]
	public static int BIKER_RIVAL = 0;

	[NonSerialized]
	public static int BIKER_COP = 1;

	/// <summary>
	/// Static, so one value is shared by every instance and can be read by other code. Update only
	/// spawns a biker while it equals BIKER_NONE, and Clear resets it.
	/// </summary>
	[NonSerialized]
	public static int currentBiker = BIKER_NONE;

	/// <summary>
	/// The rival and cop timers share this single slot. Whichever timer first finds it at
	/// BIKER_NONE claims it, and the other must wait until it is released again.
	/// </summary>
	[NonSerialized]
	public static int nextBiker = BIKER_NONE;

	/// <summary>
	/// Camera z when the last rival or cop was placed or its chance was passed over. Update waits
	/// until the camera is the matching GEN_DIST away from it.
	/// </summary>
	[NonSerialized]
	public static float lastRivalZPos = 0f;

	[NonSerialized]
	public static float lastCopZPos = 0f;

	/// <summary>
	/// Traffic-mode empty-lane rotation. currentEmptyLane is the lane now being skipped and
	/// lastEmptyLane the one skipped before it. The lane branches in Update read the pair so the
	/// same lane is never chosen twice in a row.
	/// </summary>
	[NonSerialized]
	public static int currentEmptyLane = NO_LANE;

	[NonSerialized]
	public static int lastEmptyLane = NO_LANE;

	/// <summary>
	/// Scratch list reused by GetRandomFreeVehicle and cleared at the start of each call.
	/// </summary>
	private UnityScript.Lang.Array freeEnemyList;

	private float distBtwVehiclesAnyLane;

	/// <summary>
	/// Vehicle type each lane will spawn next. It is decided right after the previous spawn, so its
	/// length can be counted in the spacing before the vehicle exists.
	/// </summary>
	private int nextVehicleTypeLeftLane;

	private int nextVehicleTypeRightLane;

	private int nextVehicleTypeMiddleLane;

	/// <summary>
	/// Camera z at the moment each lane last fired. The distance from here to the current camera z
	/// is compared with that lane's spacing sum.
	/// </summary>
	private float leftLaneLastVhcZPos;

	private float rightLaneLastVhcZPos;

	private float middleLaneLastVhcZPos;

	private float anyLaneLastVhcZPos;

	/// <summary>
	/// Half-lengths along z of the last vehicle placed in each lane, computed as box collider
	/// size.z times scale.z times 0.5.
	/// </summary>
	private float leftLaneLastVhcLength;

	private float rightLaneLastVhcLength;

	private float middleLaneLastVhcLength;

	private float anyLaneLastVhcLength;

	/// <summary>
	/// Half-lengths of the vehicle queued next. They are measured from one representative prefab
	/// per type, not from the instance that will later be picked.
	/// </summary>
	private float leftLaneNextVhcLength;

	private float rightLaneNextVhcLength;

	private float middleLaneNextVhcLength;

	private float anyLaneNextVhcLength;

	/// <summary>
	/// Random extra gap per lane, drawn between LevelsConfigurator's min and max. A blocked spawn
	/// grows it, and traffic mode sets it to DIST_EMPTY_LANE while a lane is held empty.
	/// </summary>
	private int variableDistVehiclesLeftLane;

	private int variableDistVehiclesRightLane;

	private int variableDistVehiclesMiddleLane;

	private UnityEngine.Transform objectTransform;

	private UnityEngine.Transform camTransform;

	/// <summary>
	/// Pools filled by Init. An element is taken only when its handler reports isFree, and nothing
	/// is created beyond these sizes while playing.
	/// </summary>
	private BikersHandler[] bikerRivalList;

	private BikersHandler[] bikerCopList;

	private EnemyHandler[] vehicleBasicCarList;

	private EnemyHandler[] vehicleSportCarList;

	private EnemyHandler[] vehicleVanList;

	private EnemyHandler[] vehicleTruckList;

	private BonusHandler[] bonusCoinList;

	private BonusHandler[] bonusStarList;

	private BonusHandler[] bonusMagnetList;

	/// <summary>
	/// Z of the first and last coin of the current run. The value 0 stands for no run in progress.
	/// </summary>
	private float firstCoinZPos;

	private float lastCoinZPos;

	private float lastStarZPos;

	private float lastMagnetZPos;

	/// <summary>
	/// Coin z where the previous run ended. A new run starts only after the camera is
	/// DEFAULT_COINS_GEN_DIST away from it.
	/// </summary>
	private float lastCoinsGenerationZPos;

	/// <summary>
	/// Prefabs assigned in the Inspector. Init and WarmUp instantiate each of them.
	/// </summary>
	public UnityEngine.Transform bikerRivalPrefab;

	public UnityEngine.Transform bikerCopPrefab;

	public UnityEngine.Transform basicCarBluePrefab;

	public UnityEngine.Transform basicCarGreenPrefab;

	public UnityEngine.Transform basicCarWhitePrefab;

	public UnityEngine.Transform basicCarTaxiPrefab;

	public UnityEngine.Transform sportCarBlackPrefab;

	public UnityEngine.Transform sportCarRedPrefab;

	public UnityEngine.Transform sportCarYellowPrefab;

	public UnityEngine.Transform vanBluePrefab;

	public UnityEngine.Transform vanGreenPrefab;

	public UnityEngine.Transform vanWhitePrefab;

	public UnityEngine.Transform truckPrefab;

	public UnityEngine.Transform bonusCoinPrefab;

	public UnityEngine.Transform bonusStarPrefab;

	public UnityEngine.Transform bonusMagnetPrefab;

	/// <summary>
	/// Without this the int fields would default to 0, which equals NEXT_BASIC_CAR. Every lane
	/// would then start with a basic car already queued.
	/// </summary>
	public ElementsGenerator()
	{
		nextVehicleTypeLeftLane = NEXT_NONE;
		nextVehicleTypeRightLane = NEXT_NONE;
		nextVehicleTypeMiddleLane = NEXT_NONE;
	}

	/// <summary>
	/// Caches this object's transform, which Init uses as the pool parent, and the main camera's
	/// transform, whose z drives all spawning. Camera.main must exist when this runs.
	/// </summary>
	public virtual void Awake()
	{
		objectTransform = transform;
		camTransform = UnityEngine.Camera.main.transform;
	}

	/// <summary>
	/// Coroutine that creates one copy of each of the sixteen prefabs out of view, parents and
	/// activates them, and strips their collider, rigidbody and handler components so they cannot
	/// collide or run game logic. It then waits 0.25 seconds and destroys them all. Every step
	/// skips a copy that came back null.
	/// </summary>
	public virtual System.Collections.IEnumerator WarmUp()
	{
		// Setting y to -10 and z to 8 units before STAGE_Z_POS keeps the copies off the play area.
		UnityEngine.Vector3 pos = new UnityEngine.Vector3(0, -10, StageHandler.STAGE_Z_POS - 8);
		UnityEngine.Transform firstGhost = (UnityEngine.Transform)UnityEngine.Object.Instantiate(basicCarBluePrefab, pos, basicCarBluePrefab.rotation);
		UnityEngine.Transform secondGhost = (UnityEngine.Transform)UnityEngine.Object.Instantiate(basicCarGreenPrefab, pos, basicCarGreenPrefab.rotation);
		UnityEngine.Transform thirdGhost = (UnityEngine.Transform)UnityEngine.Object.Instantiate(basicCarWhitePrefab, pos, basicCarWhitePrefab.rotation);
		UnityEngine.Transform fourthGhost = (UnityEngine.Transform)UnityEngine.Object.Instantiate(basicCarTaxiPrefab, pos, basicCarTaxiPrefab.rotation);
		UnityEngine.Transform fifthGhost = (UnityEngine.Transform)UnityEngine.Object.Instantiate(sportCarBlackPrefab, pos, sportCarBlackPrefab.rotation);
		UnityEngine.Transform sixthGhost = (UnityEngine.Transform)UnityEngine.Object.Instantiate(sportCarRedPrefab, pos, sportCarRedPrefab.rotation);
		UnityEngine.Transform seventhGhost = (UnityEngine.Transform)UnityEngine.Object.Instantiate(sportCarYellowPrefab, pos, sportCarYellowPrefab.rotation);
		UnityEngine.Transform eighthGhost = (UnityEngine.Transform)UnityEngine.Object.Instantiate(vanBluePrefab, pos, vanBluePrefab.rotation);
		UnityEngine.Transform ninthGhost = (UnityEngine.Transform)UnityEngine.Object.Instantiate(vanGreenPrefab, pos, vanGreenPrefab.rotation);
		UnityEngine.Transform tenthGhost = (UnityEngine.Transform)UnityEngine.Object.Instantiate(vanWhitePrefab, pos, vanWhitePrefab.rotation);
		UnityEngine.Transform eleventhGhost = (UnityEngine.Transform)UnityEngine.Object.Instantiate(truckPrefab, pos, truckPrefab.rotation);
		UnityEngine.Transform twelfthGhost = (UnityEngine.Transform)UnityEngine.Object.Instantiate(bonusCoinPrefab, pos, bonusCoinPrefab.rotation);
		UnityEngine.Transform thirteenthGhost = (UnityEngine.Transform)UnityEngine.Object.Instantiate(bonusStarPrefab, pos, bonusStarPrefab.rotation);
		UnityEngine.Transform fourteenthGhost = (UnityEngine.Transform)UnityEngine.Object.Instantiate(bonusMagnetPrefab, pos, bonusMagnetPrefab.rotation);
		UnityEngine.Transform fifteenthGhost = (UnityEngine.Transform)UnityEngine.Object.Instantiate(bikerRivalPrefab, pos, bikerRivalPrefab.rotation);
		UnityEngine.Transform sixteenthGhost = (UnityEngine.Transform)UnityEngine.Object.Instantiate(bikerCopPrefab, pos, bikerCopPrefab.rotation);
		UnityEngine.Transform stageTransform = transform;
		if (firstGhost != null)
			firstGhost.parent = stageTransform;
		if (secondGhost != null)
			secondGhost.parent = stageTransform;
		if (thirdGhost != null)
			thirdGhost.parent = stageTransform;
		if (fourthGhost != null)
			fourthGhost.parent = stageTransform;
		if (fifthGhost != null)
			fifthGhost.parent = stageTransform;
		if (sixthGhost != null)
			sixthGhost.parent = stageTransform;
		if (seventhGhost != null)
			seventhGhost.parent = stageTransform;
		if (eighthGhost != null)
			eighthGhost.parent = stageTransform;
		if (ninthGhost != null)
			ninthGhost.parent = stageTransform;
		if (tenthGhost != null)
			tenthGhost.parent = stageTransform;
		if (eleventhGhost != null)
			eleventhGhost.parent = stageTransform;
		if (twelfthGhost != null)
			twelfthGhost.parent = stageTransform;
		if (thirteenthGhost != null)
			thirteenthGhost.parent = stageTransform;
		if (fourteenthGhost != null)
			fourteenthGhost.parent = stageTransform;
		if (fifteenthGhost != null)
			fifteenthGhost.parent = stageTransform;
		if (sixteenthGhost != null)
			sixteenthGhost.parent = stageTransform;
		// Activated explicitly, so a copy of a prefab saved inactive is shown as well.
		if (firstGhost != null)
			firstGhost.gameObject.SetActive(true);
		if (secondGhost != null)
			secondGhost.gameObject.SetActive(true);
		if (thirdGhost != null)
			thirdGhost.gameObject.SetActive(true);
		if (fourthGhost != null)
			fourthGhost.gameObject.SetActive(true);
		if (fifthGhost != null)
			fifthGhost.gameObject.SetActive(true);
		if (sixthGhost != null)
			sixthGhost.gameObject.SetActive(true);
		if (seventhGhost != null)
			seventhGhost.gameObject.SetActive(true);
		if (eighthGhost != null)
			eighthGhost.gameObject.SetActive(true);
		if (ninthGhost != null)
			ninthGhost.gameObject.SetActive(true);
		if (tenthGhost != null)
			tenthGhost.gameObject.SetActive(true);
		if (eleventhGhost != null)
			eleventhGhost.gameObject.SetActive(true);
		if (twelfthGhost != null)
			twelfthGhost.gameObject.SetActive(true);
		if (thirteenthGhost != null)
			thirteenthGhost.gameObject.SetActive(true);
		if (fourteenthGhost != null)
			fourteenthGhost.gameObject.SetActive(true);
		if (fifteenthGhost != null)
			fifteenthGhost.gameObject.SetActive(true);
		if (sixteenthGhost != null)
			sixteenthGhost.gameObject.SetActive(true);
		// Vehicles and bikers carry their handler on the root object. Bonuses are looked up with
		// GetComponentInChildren because their BonusHandler may sit on a child.
		EnemyHandler firstTempScript = null;
		if (firstGhost != null)
			firstTempScript = firstGhost.GetComponent(typeof(EnemyHandler)) as EnemyHandler;
		EnemyHandler secondTempScript = null;
		if (secondGhost != null)
			secondTempScript = secondGhost.GetComponent(typeof(EnemyHandler)) as EnemyHandler;
		EnemyHandler thirdTempScript = null;
		if (thirdGhost != null)
			thirdTempScript = thirdGhost.GetComponent(typeof(EnemyHandler)) as EnemyHandler;
		EnemyHandler fourthTempScript = null;
		if (fourthGhost != null)
			fourthTempScript = fourthGhost.GetComponent(typeof(EnemyHandler)) as EnemyHandler;
		EnemyHandler fifthTempScript = null;
		if (fifthGhost != null)
			fifthTempScript = fifthGhost.GetComponent(typeof(EnemyHandler)) as EnemyHandler;
		EnemyHandler sixthTempScript = null;
		if (sixthGhost != null)
			sixthTempScript = sixthGhost.GetComponent(typeof(EnemyHandler)) as EnemyHandler;
		EnemyHandler seventhTempScript = null;
		if (seventhGhost != null)
			seventhTempScript = seventhGhost.GetComponent(typeof(EnemyHandler)) as EnemyHandler;
		EnemyHandler eighthTempScript = null;
		if (eighthGhost != null)
			eighthTempScript = eighthGhost.GetComponent(typeof(EnemyHandler)) as EnemyHandler;
		EnemyHandler ninthTempScript = null;
		if (ninthGhost != null)
			ninthTempScript = ninthGhost.GetComponent(typeof(EnemyHandler)) as EnemyHandler;
		EnemyHandler tenthTempScript = null;
		if (tenthGhost != null)
			tenthTempScript = tenthGhost.GetComponent(typeof(EnemyHandler)) as EnemyHandler;
		EnemyHandler eleventhTempScript = null;
		if (eleventhGhost != null)
			eleventhTempScript = eleventhGhost.GetComponent(typeof(EnemyHandler)) as EnemyHandler;
		BonusHandler twelfthTempScript = null;
		if (twelfthGhost != null)
			twelfthTempScript = twelfthGhost.GetComponentInChildren(typeof(BonusHandler)) as BonusHandler;
		BonusHandler thirteenthTempScript = null;
		if (thirteenthGhost != null)
			thirteenthTempScript = thirteenthGhost.GetComponentInChildren(typeof(BonusHandler)) as BonusHandler;
		BonusHandler fourteenthTempScript = null;
		if (fourteenthGhost != null)
			fourteenthTempScript = fourteenthGhost.GetComponentInChildren(typeof(BonusHandler)) as BonusHandler;
		BikersHandler fifteenthTempScript_01 = null;
		if (fifteenthGhost != null)
			fifteenthTempScript_01 = fifteenthGhost.GetComponent(typeof(BikersHandler)) as BikersHandler;
		VisibilityHandler fifteenthTempScript_02 = null;
		if (fifteenthGhost != null)
			fifteenthTempScript_02 = fifteenthGhost.GetComponentInChildren(typeof(VisibilityHandler)) as VisibilityHandler;
		BikersHandler sixteenthTempScript_01 = null;
		if (sixteenthGhost != null)
			sixteenthTempScript_01 = sixteenthGhost.GetComponent(typeof(BikersHandler)) as BikersHandler;
		// Destroy removes components at the end of the frame. The copies therefore stay visible
		// but inert during the wait below.
		if (firstTempScript != null)
		{
			UnityEngine.Object.Destroy(firstTempScript.collider);
			UnityEngine.Object.Destroy(firstTempScript.rigidbody);
			UnityEngine.Object.Destroy(firstTempScript);
		}
		if (secondTempScript != null)
		{
			UnityEngine.Object.Destroy(secondTempScript.collider);
			UnityEngine.Object.Destroy(secondTempScript.rigidbody);
			UnityEngine.Object.Destroy(secondTempScript);
		}
		if (thirdTempScript != null)
		{
			UnityEngine.Object.Destroy(thirdTempScript.collider);
			UnityEngine.Object.Destroy(thirdTempScript.rigidbody);
			UnityEngine.Object.Destroy(thirdTempScript);
		}
		if (fourthTempScript != null)
		{
			UnityEngine.Object.Destroy(fourthTempScript.collider);
			UnityEngine.Object.Destroy(fourthTempScript.rigidbody);
			UnityEngine.Object.Destroy(fourthTempScript);
		}
		if (fifthTempScript != null)
		{
			UnityEngine.Object.Destroy(fifthTempScript.collider);
			UnityEngine.Object.Destroy(fifthTempScript.rigidbody);
			UnityEngine.Object.Destroy(fifthTempScript);
		}
		if (sixthTempScript != null)
		{
			UnityEngine.Object.Destroy(sixthTempScript.collider);
			UnityEngine.Object.Destroy(sixthTempScript.rigidbody);
			UnityEngine.Object.Destroy(sixthTempScript);
		}
		if (seventhTempScript != null)
		{
			UnityEngine.Object.Destroy(seventhTempScript.collider);
			UnityEngine.Object.Destroy(seventhTempScript.rigidbody);
			UnityEngine.Object.Destroy(seventhTempScript);
		}
		if (eighthTempScript != null)
		{
			UnityEngine.Object.Destroy(eighthTempScript.collider);
			UnityEngine.Object.Destroy(eighthTempScript.rigidbody);
			UnityEngine.Object.Destroy(eighthTempScript);
		}
		if (ninthTempScript != null)
		{
			UnityEngine.Object.Destroy(ninthTempScript.collider);
			UnityEngine.Object.Destroy(ninthTempScript.rigidbody);
			UnityEngine.Object.Destroy(ninthTempScript);
		}
		if (tenthTempScript != null)
		{
			UnityEngine.Object.Destroy(tenthTempScript.collider);
			UnityEngine.Object.Destroy(tenthTempScript.rigidbody);
			UnityEngine.Object.Destroy(tenthTempScript);
		}
		if (eleventhTempScript != null)
		{
			UnityEngine.Object.Destroy(eleventhTempScript.collider);
			UnityEngine.Object.Destroy(eleventhTempScript.rigidbody);
			UnityEngine.Object.Destroy(eleventhTempScript);
		}
		if (twelfthTempScript != null)
		{
			UnityEngine.Object.Destroy(twelfthTempScript.collider);
			UnityEngine.Object.Destroy(twelfthTempScript);
		}
		if (thirteenthTempScript != null)
		{
			UnityEngine.Object.Destroy(thirteenthTempScript.collider);
			UnityEngine.Object.Destroy(thirteenthTempScript);
		}
		if (fourteenthTempScript != null)
		{
			UnityEngine.Object.Destroy(fourteenthTempScript.collider);
			UnityEngine.Object.Destroy(fourteenthTempScript);
		}
		if (fifteenthTempScript_01 != null)
		{
			UnityEngine.Object.Destroy(fifteenthTempScript_01.collider);
			UnityEngine.Object.Destroy(fifteenthTempScript_01.rigidbody);
			UnityEngine.Object.Destroy(fifteenthTempScript_01);
			// The rival also has a VisibilityHandler on a child, found separately. Its collider,
			// rigidbody and script are removed only when the rival's BikersHandler was found.
			UnityEngine.Object.Destroy(fifteenthTempScript_02.collider);
			UnityEngine.Object.Destroy(fifteenthTempScript_02.rigidbody);
			UnityEngine.Object.Destroy(fifteenthTempScript_02);
		}
		if (sixteenthTempScript_01 != null)
		{
			UnityEngine.Object.Destroy(sixteenthTempScript_01.collider);
			UnityEngine.Object.Destroy(sixteenthTempScript_01.rigidbody);
			UnityEngine.Object.Destroy(sixteenthTempScript_01);
		}
		// The copies live through this wait, and only then are the whole game objects destroyed.
		yield return new UnityEngine.WaitForSeconds(0.25f);
		if (firstGhost != null)
			UnityEngine.Object.Destroy(firstGhost.gameObject);
		if (secondGhost != null)
			UnityEngine.Object.Destroy(secondGhost.gameObject);
		if (thirdGhost != null)
			UnityEngine.Object.Destroy(thirdGhost.gameObject);
		if (fourthGhost != null)
			UnityEngine.Object.Destroy(fourthGhost.gameObject);
		if (fifthGhost != null)
			UnityEngine.Object.Destroy(fifthGhost.gameObject);
		if (sixthGhost != null)
			UnityEngine.Object.Destroy(sixthGhost.gameObject);
		if (seventhGhost != null)
			UnityEngine.Object.Destroy(seventhGhost.gameObject);
		if (eighthGhost != null)
			UnityEngine.Object.Destroy(eighthGhost.gameObject);
		if (ninthGhost != null)
			UnityEngine.Object.Destroy(ninthGhost.gameObject);
		if (tenthGhost != null)
			UnityEngine.Object.Destroy(tenthGhost.gameObject);
		if (eleventhGhost != null)
			UnityEngine.Object.Destroy(eleventhGhost.gameObject);
		if (twelfthGhost != null)
			UnityEngine.Object.Destroy(twelfthGhost.gameObject);
		if (thirteenthGhost != null)
			UnityEngine.Object.Destroy(thirteenthGhost.gameObject);
		if (fourteenthGhost != null)
			UnityEngine.Object.Destroy(fourteenthGhost.gameObject);
		if (fifteenthGhost != null)
			UnityEngine.Object.Destroy(fifteenthGhost.gameObject);
		if (sixteenthGhost != null)
			UnityEngine.Object.Destroy(sixteenthGhost.gameObject);
	}

	/// <summary>
	/// Builds the pools and enables Update. It must run after Awake, because it uses
	/// objectTransform, and again after every Clear, which leaves every list null.
	/// </summary>
	public virtual void Init()
	{
		enabled = true;
		freeEnemyList = new UnityScript.Lang.Array();
		// Pool sizes cap how many of each element can be live at once: 1 rival, 1 cop, 16 basic
		// cars, 9 sports cars, 3 vans, 1 truck, 40 coins, 1 star and 1 magnet.
		bikerRivalList = new BikersHandler[1];
		bikerCopList = new BikersHandler[1];
		vehicleBasicCarList = new EnemyHandler[16];
		vehicleSportCarList = new EnemyHandler[9];
		vehicleVanList = new EnemyHandler[3];
		vehicleTruckList = new EnemyHandler[1];
		bonusCoinList = new BonusHandler[40];
		bonusStarList = new BonusHandler[1];
		bonusMagnetList = new BonusHandler[1];
		int i = 0;
		UnityEngine.Transform tempPrefab = null;
		UnityEngine.Transform tempGhost = null;
		for (i = 0; i < bikerRivalList.Length; i++)
		{
			// Each copy is created at the prefab's own position and rotation and parented to this
			// object. Its handler becomes the pool entry.
			tempGhost = (UnityEngine.Transform)UnityEngine.Object.Instantiate(bikerRivalPrefab, bikerRivalPrefab.position, bikerRivalPrefab.rotation);
			tempGhost.parent = objectTransform;
			bikerRivalList[i] = tempGhost.GetComponent(typeof(BikersHandler)) as BikersHandler;
		}
		for (i = 0; i < bikerCopList.Length; i++)
		{
			tempGhost = (UnityEngine.Transform)UnityEngine.Object.Instantiate(bikerCopPrefab, bikerCopPrefab.position, bikerCopPrefab.rotation);
			tempGhost.parent = objectTransform;
			bikerCopList[i] = tempGhost.GetComponent(typeof(BikersHandler)) as BikersHandler;
		}
		// Colour is chosen by index in blocks of four: 0-3 blue, 4-7 green, 8-11 white and 12-15
		// taxi.
		for (i = 0; i < vehicleBasicCarList.Length; i++)
		{
			if (i >= 0 && i <= 3)
				tempPrefab = basicCarBluePrefab;
			else if (i >= 4 && i <= 7)
				tempPrefab = basicCarGreenPrefab;
			else if (i >= 8 && i <= 11)
				tempPrefab = basicCarWhitePrefab;
			else if (i >= 12 && i <= 15)
				tempPrefab = basicCarTaxiPrefab;
			tempGhost = (UnityEngine.Transform)UnityEngine.Object.Instantiate(tempPrefab, tempPrefab.position, tempPrefab.rotation);
			tempGhost.parent = objectTransform;
			vehicleBasicCarList[i] = tempGhost.GetComponent(typeof(EnemyHandler)) as EnemyHandler;
		}
		// Blocks of three: 0-2 black, 3-5 red and 6-8 yellow.
		for (i = 0; i < vehicleSportCarList.Length; i++)
		{
			if (i >= 0 && i <= 2)
				tempPrefab = sportCarBlackPrefab;
			else if (i >= 3 && i <= 5)
				tempPrefab = sportCarRedPrefab;
			else if (i >= 6 && i <= 8)
				tempPrefab = sportCarYellowPrefab;
			tempGhost = (UnityEngine.Transform)UnityEngine.Object.Instantiate(tempPrefab, tempPrefab.position, tempPrefab.rotation);
			tempGhost.parent = objectTransform;
			vehicleSportCarList[i] = tempGhost.GetComponent(typeof(EnemyHandler)) as EnemyHandler;
		}
		for (i = 0; i < vehicleVanList.Length; i++)
		{
			if (i == 0)
				tempPrefab = vanBluePrefab;
			else if (i == 1)
				tempPrefab = vanGreenPrefab;
			else if (i == 2)
				tempPrefab = vanWhitePrefab;
			tempGhost = (UnityEngine.Transform)UnityEngine.Object.Instantiate(tempPrefab, tempPrefab.position, tempPrefab.rotation);
			tempGhost.parent = objectTransform;
			vehicleVanList[i] = tempGhost.GetComponent(typeof(EnemyHandler)) as EnemyHandler;
		}
		for (i = 0; i < vehicleTruckList.Length; i++)
		{
			tempGhost = (UnityEngine.Transform)UnityEngine.Object.Instantiate(truckPrefab, truckPrefab.position, truckPrefab.rotation);
			tempGhost.parent = objectTransform;
			vehicleTruckList[i] = tempGhost.GetComponent(typeof(EnemyHandler)) as EnemyHandler;
		}
		for (i = 0; i < bonusCoinList.Length; i++)
		{
			tempGhost = (UnityEngine.Transform)UnityEngine.Object.Instantiate(bonusCoinPrefab, bonusCoinPrefab.position, bonusCoinPrefab.rotation);
			tempGhost.parent = objectTransform;
			bonusCoinList[i] = tempGhost.GetComponentInChildren(typeof(BonusHandler)) as BonusHandler;
		}
		for (i = 0; i < bonusStarList.Length; i++)
		{
			tempGhost = (UnityEngine.Transform)UnityEngine.Object.Instantiate(bonusStarPrefab, bonusStarPrefab.position, bonusStarPrefab.rotation);
			tempGhost.parent = objectTransform;
			bonusStarList[i] = tempGhost.GetComponentInChildren(typeof(BonusHandler)) as BonusHandler;
		}
		for (i = 0; i < bonusMagnetList.Length; i++)
		{
			tempGhost = (UnityEngine.Transform)UnityEngine.Object.Instantiate(bonusMagnetPrefab, bonusMagnetPrefab.position, bonusMagnetPrefab.rotation);
			tempGhost.parent = objectTransform;
			bonusMagnetList[i] = tempGhost.GetComponentInChildren(typeof(BonusHandler)) as BonusHandler;
		}
		// LevelUp disables this component for one second, so Update spawns nothing right after
		// Init.
		StartCoroutine_Auto(LevelUp(1));
		// The left and right lanes start with an extra 75 and 150 units on top of their random
		// gap, so the three lanes do not first fire together. Random.Range with ints excludes its
		// max.
		variableDistVehiclesLeftLane = UnityEngine.Random.Range(LevelsConfigurator.MIN_DIST_BTW_VEHICLES, LevelsConfigurator.MAX_DIST_BTW_VEHICLES) + 75;
		variableDistVehiclesRightLane = UnityEngine.Random.Range(LevelsConfigurator.MIN_DIST_BTW_VEHICLES, LevelsConfigurator.MAX_DIST_BTW_VEHICLES) + 150;
		variableDistVehiclesMiddleLane = UnityEngine.Random.Range(LevelsConfigurator.MIN_DIST_BTW_VEHICLES, LevelsConfigurator.MAX_DIST_BTW_VEHICLES);
	}

	/// <summary>
	/// Coroutine that turns Update off, waits one second and turns it back on. currentLevel is not
	/// read.
	/// </summary>
	public virtual System.Collections.IEnumerator LevelUp(int currentLevel)
	{
		enabled = false;
		yield return new UnityEngine.WaitForSeconds(1f);
		enabled = true;
	}

	/// <summary>
	/// Runs every frame while enabled, in this order: the rival and cop timers, then at most one
	/// lane's vehicle, then coins, stars and magnets.
	/// </summary>
	public virtual void Update()
	{
		int i = 0;
		// While paused, no timer or spacing state changes and nothing is spawned.
		if (LoopHandler.gameInPause)
			return;
		int randomNumber = 0;
		int prob01 = 0;
		int prob02 = 0;
		int prob03 = 0;
		int prob04 = 0;
		int sideRoll = 0;
		UnityEngine.Vector3 randomizedPos = default(UnityEngine.Vector3);
		UnityEngine.BoxCollider objectBoxCollider = null;
		UnityEngine.Transform tempPrefab = null;
		EnemyHandler tempScript = null;
		EnemyHandler[] possibleVehicleList = null;
		int avoidVehicleObstructionLayer = 0;
		// Distances use Mathf.Abs, so they work whichever way the camera moves along z.
		float distRival = UnityEngine.Mathf.Abs(camTransform.position.z - lastRivalZPos);
		float distCop = UnityEngine.Mathf.Abs(camTransform.position.z - lastCopZPos);
		// Rival timer. Once 500 units have passed since lastRivalZPos, it either claims the shared
		// nextBiker slot or, if the slot is already claimed for a rival, tries to spawn one.
		if (!(distRival < DEFAULT_BIKER_RIVAL_GEN_DIST))
		{
			if (currentBiker == BIKER_NONE && nextBiker == BIKER_RIVAL)
			{
				// Range(0, 101) yields 0 to 100, so a BIKER_RIVAL_PROB of 30 succeeds on 30 of 101
				// values. No rival is placed in traffic mode or while a cop is owed.
				if (UnityEngine.Random.Range(0, 101) < LevelsConfigurator.BIKER_RIVAL_PROB && !StageHandler.trafficMode && !PlayerHandler.needCop)
				{
					// A sideRoll of 1-50 puts the biker at half the left lane's x, and 51-100 at
					// half the right lane's x.
					sideRoll = UnityEngine.Random.Range(1, 101);
					if (sideRoll <= 50)
					{
						randomizedPos = new UnityEngine.Vector3(StageHandler.LANE_LEFT_POS.x * 0.5f, 0, camTransform.position.z - DEFAULT_ELEMENTS_POS_FACTOR);
					}
					else if (sideRoll <= 100)
					{
						randomizedPos = new UnityEngine.Vector3(StageHandler.LANE_RIGHT_POS.x * 0.5f, 0, camTransform.position.z - DEFAULT_ELEMENTS_POS_FACTOR);
					}
					// If no pooled rival is free, nothing changes and nextBiker stays BIKER_RIVAL,
					// so the spawn is retried next frame.
					foreach (BikersHandler bikerScript in bikerRivalList)
					{
						if (bikerScript.isFree)
						{
							bikerScript.InitElement(randomizedPos);
							lastRivalZPos = randomizedPos.z;
							nextBiker = BIKER_NONE;
							// A pending traffic-ahead message is not overwritten.
							if (StageHandler.needMessageType != StageHandler.MSG_TRAFFIC_AHEAD)
								StageHandler.needMessageType = StageHandler.MSG_RIVAL_AHEAD;
							break;
						}
					}
				}
				else
				{
					// A failed roll restarts the 500-unit wait from the current camera z and
					// releases the slot.
					lastRivalZPos = camTransform.position.z;
					nextBiker = BIKER_NONE;
				}
			}
			else if (nextBiker == BIKER_NONE)
				nextBiker = BIKER_RIVAL;
		}
		// Cop timer, shaped like the rival one but with 400 units. The spawn depends on
		// PlayerHandler.needCop and traffic mode, with no random roll.
		if (!(distCop < DEFAULT_BIKER_COP_GEN_DIST))
		{
			if (currentBiker == BIKER_NONE && nextBiker == BIKER_COP)
			{
				if (PlayerHandler.needCop && !StageHandler.trafficMode)
				{
					sideRoll = UnityEngine.Random.Range(1, 101);
					if (sideRoll <= 50)
					{
						randomizedPos = new UnityEngine.Vector3(StageHandler.LANE_LEFT_POS.x * 0.5f, 0, camTransform.position.z - DEFAULT_ELEMENTS_POS_FACTOR);
					}
					else if (sideRoll <= 100)
					{
						randomizedPos = new UnityEngine.Vector3(StageHandler.LANE_RIGHT_POS.x * 0.5f, 0, camTransform.position.z - DEFAULT_ELEMENTS_POS_FACTOR);
					}
					foreach (BikersHandler bikerScript in bikerCopList)
					{
						if (bikerScript.isFree)
						{
							bikerScript.InitElement(randomizedPos);
							lastCopZPos = randomizedPos.z;
							nextBiker = BIKER_NONE;
							// Placing the cop clears needCop and sets
							// LoopHandler.needAvoidCopButton.
							PlayerHandler.needCop = false;
							if (StageHandler.needMessageType != StageHandler.MSG_TRAFFIC_AHEAD)
								StageHandler.needMessageType = StageHandler.MSG_COP_AHEAD;
							LoopHandler.needAvoidCopButton = true;
							break;
						}
					}
				}
				else
				{
					// When no cop is needed, or traffic mode is on, the wait restarts from the
					// camera z, the slot is released and needCop is cleared.
					lastCopZPos = camTransform.position.z;
					nextBiker = BIKER_NONE;
					PlayerHandler.needCop = false;
				}
			}
			else if (nextBiker == BIKER_NONE)
				nextBiker = BIKER_COP;
		}
		// Per-lane rule: a lane may fire once the camera has moved at least 6 + last half-length +
		// next half-length + the lane's random gap since that lane's last spawn. For example, a
		// last half-length of 2.5, a next of 3 and a gap of 40 give 51.5 units.
		float distLane01 = UnityEngine.Mathf.Abs(camTransform.position.z - leftLaneLastVhcZPos);
		float distLane02 = UnityEngine.Mathf.Abs(camTransform.position.z - rightLaneLastVhcZPos);
		float distLane03 = UnityEngine.Mathf.Abs(camTransform.position.z - middleLaneLastVhcZPos);
		float safeDist01 = DEFAULT_DIST_BTW_VEHICLES + leftLaneLastVhcLength + leftLaneNextVhcLength + variableDistVehiclesLeftLane;
		float safeDist02 = DEFAULT_DIST_BTW_VEHICLES + rightLaneLastVhcLength + rightLaneNextVhcLength + variableDistVehiclesRightLane;
		float safeDist03 = DEFAULT_DIST_BTW_VEHICLES + middleLaneLastVhcLength + middleLaneNextVhcLength + variableDistVehiclesMiddleLane;
		// A second, shared rule keeps any two consecutive vehicles, in whatever lanes, at least 6
		// + both half-lengths + VEHICLES_DIST_FACTOR apart. Traffic mode waives this rule.
		float distAnyLane = UnityEngine.Mathf.Abs(camTransform.position.z - anyLaneLastVhcZPos);
		float safeDistAnyLane = DEFAULT_DIST_BTW_VEHICLES + anyLaneLastVhcLength + anyLaneNextVhcLength + LevelsConfigurator.VEHICLES_DIST_FACTOR;
		// Only the first ready lane, in the order left, right, middle, is handled per frame. The
		// middle branch does not set the flag because nothing follows it.
		bool laneHandled = false;
		if (!(distLane01 < safeDist01) && (distAnyLane >= safeDistAnyLane || StageHandler.trafficMode))
		{
			laneHandled = true;
			// Lane roll using LANE_LEFT_PROB. In traffic mode a queued truck forces the else
			// branch, which discards it.
			if (UnityEngine.Random.Range(0, 101) < LevelsConfigurator.LANE_LEFT_PROB && (!StageHandler.trafficMode || nextVehicleTypeLeftLane != NEXT_TRUCK))
			{
				if (nextVehicleTypeLeftLane == NEXT_NONE)
				{
					// Cumulative type roll. With chances basic 40, sport 30, van 20 and truck 10,
					// the thresholds are 40, 70, 90 and 100, so a roll of 75 picks vans. A roll of
					// 0, or one above the sum when the chances add to less than 100, picks
					// nothing.
					randomNumber = UnityEngine.Random.Range(0, 101);
					prob01 = LevelsConfigurator.BASIC_CAR_PROB;
					prob02 = prob01 + LevelsConfigurator.SPORT_CAR_PROB;
					prob03 = prob02 + LevelsConfigurator.VAN_PROB;
					prob04 = prob03 + LevelsConfigurator.TRUCK_PROB;
					if (randomNumber > 0 && prob01 > 0 && randomNumber <= prob01)
						possibleVehicleList = vehicleBasicCarList;
					else if (randomNumber > 0 && prob02 > 0 && randomNumber > prob01 && randomNumber <= prob02)
						possibleVehicleList = vehicleSportCarList;
					else if (randomNumber > 0 && prob03 > 0 && randomNumber > prob02 && randomNumber <= prob03)
						possibleVehicleList = vehicleVanList;
					else if (randomNumber > 0 && prob04 > 0 && randomNumber > prob03 && randomNumber <= prob04)
						possibleVehicleList = vehicleTruckList;
					else
					{
						// When no type is picked, the lane's lengths and gap are zeroed (i is
						// still 0 here). Its spacing sum then drops to DEFAULT_DIST_BTW_VEHICLES.
						possibleVehicleList = null;
						leftLaneLastVhcLength = 0;
						leftLaneNextVhcLength = 0;
						variableDistVehiclesLeftLane = i;
					}
				}
				else if (nextVehicleTypeLeftLane == NEXT_BASIC_CAR)
					possibleVehicleList = vehicleBasicCarList;
				else if (nextVehicleTypeLeftLane == NEXT_SPORT_CAR)
					possibleVehicleList = vehicleSportCarList;
				else if (nextVehicleTypeLeftLane == NEXT_VAN)
					possibleVehicleList = vehicleVanList;
				else if (nextVehicleTypeLeftLane == NEXT_TRUCK)
					possibleVehicleList = vehicleTruckList;
				// In traffic mode, the first eligible lane to fire becomes the empty lane instead
				// of spawning, and its gap becomes DIST_EMPTY_LANE. The next time it fires it is
				// moved into lastEmptyLane, again without a spawn. Left may become empty only when
				// no lane, or the middle lane, was the last empty one.
				if (possibleVehicleList != null)
				{
					if (StageHandler.trafficMode && currentEmptyLane == NO_LANE && (lastEmptyLane == NO_LANE || lastEmptyLane == MIDDLE_LANE))
					{
						currentEmptyLane = LEFT_LANE;
						variableDistVehiclesLeftLane = LevelsConfigurator.DIST_EMPTY_LANE;
					}
					else if (StageHandler.trafficMode && currentEmptyLane == LEFT_LANE)
					{
						lastEmptyLane = currentEmptyLane;
						currentEmptyLane = NO_LANE;
					}
					else
					{
						// Outside the two empty-lane cases, this takes a random free vehicle of
						// the chosen type. It returns null when all are busy; then nothing changes
						// and the lane tries again next frame.
						tempScript = GetRandomFreeVehicle(possibleVehicleList);
					}
					if (tempScript != null)
					{
						// The vehicle sits at the left lane's full x, whereas bikers and bonuses
						// use half of it.
						randomizedPos = new UnityEngine.Vector3(StageHandler.LANE_LEFT_POS.x, 0, camTransform.position.z - DEFAULT_ELEMENTS_POS_FACTOR);
						avoidVehicleObstructionLayer = 1 << StageHandler.ENEMY_01;
						// CheckCapsule of radius 1 runs along z, spanning the previous vehicle's
						// half-length on each side of the spawn point, and tests only the ENEMY_01
						// layer. If anything overlaps, the spawn is skipped and the lane's gap
						// grows by 12 units (6 in traffic mode), postponing its next try.
						if (!UnityEngine.Physics.CheckCapsule(randomizedPos + new UnityEngine.Vector3(0, 0, leftLaneLastVhcLength), randomizedPos + new UnityEngine.Vector3(0, 0, -leftLaneLastVhcLength), 1f, avoidVehicleObstructionLayer))
						{
							tempScript.InitElement(randomizedPos);
							objectBoxCollider = tempScript.collider as UnityEngine.BoxCollider;
							leftLaneLastVhcZPos = camTransform.position.z;
							// Example: a box size.z of 4 and a scale.z of 1.25 give a half-length
							// of 2.5. The any-lane values then follow this lane.
							leftLaneLastVhcLength = objectBoxCollider.size.z * tempScript.objectTransform.localScale.z * 0.5f;
							anyLaneLastVhcZPos = leftLaneLastVhcZPos;
							anyLaneLastVhcLength = leftLaneLastVhcLength;
							// Right after a spawn, the lane's next type is rolled with the same
							// thresholds. Its length can then join the spacing sum before the next
							// spawn.
							randomNumber = UnityEngine.Random.Range(0, 101);
							prob01 = LevelsConfigurator.BASIC_CAR_PROB;
							prob02 = prob01 + LevelsConfigurator.SPORT_CAR_PROB;
							prob03 = prob02 + LevelsConfigurator.VAN_PROB;
							prob04 = prob03 + LevelsConfigurator.TRUCK_PROB;
							if (randomNumber > 0 && prob01 > 0 && randomNumber <= prob01)
							{
								// One prefab per type stands in for length: the taxi for basic
								// cars, the red car for sports cars and the blue van for vans.
								tempPrefab = basicCarTaxiPrefab;
								nextVehicleTypeLeftLane = NEXT_BASIC_CAR;
							}
							else if (randomNumber > 0 && prob02 > 0 && randomNumber > prob01 && randomNumber <= prob02)
							{
								tempPrefab = sportCarRedPrefab;
								nextVehicleTypeLeftLane = NEXT_SPORT_CAR;
							}
							else if (randomNumber > 0 && prob03 > 0 && randomNumber > prob02 && randomNumber <= prob03)
							{
								tempPrefab = vanBluePrefab;
								nextVehicleTypeLeftLane = NEXT_VAN;
							}
							else if (randomNumber > 0 && prob04 > 0 && randomNumber > prob03 && randomNumber <= prob04)
							{
								tempPrefab = truckPrefab;
								nextVehicleTypeLeftLane = NEXT_TRUCK;
							}
							else
							{
								tempPrefab = null;
								nextVehicleTypeLeftLane = NEXT_NONE;
								leftLaneLastVhcLength = 0;
								leftLaneNextVhcLength = 0;
								variableDistVehiclesLeftLane = i;
							}
							// A new random gap is drawn only when a next type was queued.
							if (nextVehicleTypeLeftLane != NEXT_NONE)
							{
								objectBoxCollider = tempPrefab.collider as UnityEngine.BoxCollider;
								leftLaneNextVhcLength = objectBoxCollider.size.z * tempPrefab.localScale.z * 0.5f;
								anyLaneNextVhcLength = leftLaneNextVhcLength;
								variableDistVehiclesLeftLane = UnityEngine.Random.Range(LevelsConfigurator.MIN_DIST_BTW_VEHICLES, LevelsConfigurator.MAX_DIST_BTW_VEHICLES);
							}
						}
						else if (!StageHandler.trafficMode)
							variableDistVehiclesLeftLane = (int)(variableDistVehiclesLeftLane + 2 * DEFAULT_DIST_BTW_VEHICLES);
						else
							variableDistVehiclesLeftLane = (int)(variableDistVehiclesLeftLane + DEFAULT_DIST_BTW_VEHICLES);
					}
				}
			}
			else
			{
				// A failed lane roll restarts that lane's wait from the current camera z without
				// spawning.
				leftLaneLastVhcZPos = camTransform.position.z;
				// In traffic mode a queued truck is discarded here, so the lane rolls a fresh type
				// next time.
				if (StageHandler.trafficMode && nextVehicleTypeLeftLane == NEXT_TRUCK)
				{
					nextVehicleTypeLeftLane = NEXT_NONE;
					leftLaneLastVhcLength = 0;
					leftLaneNextVhcLength = 0;
					variableDistVehiclesLeftLane = i;
				}
			}
		}
		// Right lane: the same steps as the left lane, using its own fields and LANE_RIGHT_PROB.
		// It runs only when the left lane was not handled this frame.
		if (!laneHandled && !(distLane02 < safeDist02) && (distAnyLane >= safeDistAnyLane || StageHandler.trafficMode))
		{
			laneHandled = true;
			if (UnityEngine.Random.Range(0, 101) < LevelsConfigurator.LANE_RIGHT_PROB && (!StageHandler.trafficMode || nextVehicleTypeRightLane != NEXT_TRUCK))
			{
				if (nextVehicleTypeRightLane == NEXT_NONE)
				{
					randomNumber = UnityEngine.Random.Range(0, 101);
					prob01 = LevelsConfigurator.BASIC_CAR_PROB;
					prob02 = prob01 + LevelsConfigurator.SPORT_CAR_PROB;
					prob03 = prob02 + LevelsConfigurator.VAN_PROB;
					prob04 = prob03 + LevelsConfigurator.TRUCK_PROB;
					if (randomNumber > 0 && prob01 > 0 && randomNumber <= prob01)
						possibleVehicleList = vehicleBasicCarList;
					else if (randomNumber > 0 && prob02 > 0 && prob02 > 0 && randomNumber > prob01 && randomNumber <= prob02)
						possibleVehicleList = vehicleSportCarList;
					else if (randomNumber > 0 && prob03 > 0 && prob03 > 0 && randomNumber > prob02 && randomNumber <= prob03)
						possibleVehicleList = vehicleVanList;
					else if (randomNumber > 0 && prob04 > 0 && prob04 > 0 && randomNumber > prob03 && randomNumber <= prob04)
						possibleVehicleList = vehicleTruckList;
					else
					{
						possibleVehicleList = null;
						rightLaneLastVhcLength = 0;
						rightLaneNextVhcLength = 0;
						variableDistVehiclesRightLane = i;
					}
				}
				else if (nextVehicleTypeRightLane == NEXT_BASIC_CAR)
					possibleVehicleList = vehicleBasicCarList;
				else if (nextVehicleTypeRightLane == NEXT_SPORT_CAR)
					possibleVehicleList = vehicleSportCarList;
				else if (nextVehicleTypeRightLane == NEXT_VAN)
					possibleVehicleList = vehicleVanList;
				else if (nextVehicleTypeRightLane == NEXT_TRUCK)
					possibleVehicleList = vehicleTruckList;
				if (possibleVehicleList != null)
				{
					// Right may become the empty lane under the same condition as left: no lane,
					// or the middle lane, was the last empty one. So after left is emptied, only
					// the middle lane can follow.
					if (StageHandler.trafficMode && currentEmptyLane == NO_LANE && (lastEmptyLane == NO_LANE || lastEmptyLane == MIDDLE_LANE))
					{
						currentEmptyLane = RIGHT_LANE;
						variableDistVehiclesRightLane = LevelsConfigurator.DIST_EMPTY_LANE;
					}
					else if (StageHandler.trafficMode && currentEmptyLane == RIGHT_LANE)
					{
						lastEmptyLane = currentEmptyLane;
						currentEmptyLane = NO_LANE;
					}
					else
					{
						tempScript = GetRandomFreeVehicle(possibleVehicleList);
					}
					if (tempScript != null)
					{
						randomizedPos = new UnityEngine.Vector3(StageHandler.LANE_RIGHT_POS.x, 0, camTransform.position.z - DEFAULT_ELEMENTS_POS_FACTOR);
						avoidVehicleObstructionLayer = 1 << StageHandler.ENEMY_01;
						if (!UnityEngine.Physics.CheckCapsule(randomizedPos + new UnityEngine.Vector3(0, 0, rightLaneLastVhcLength), randomizedPos + new UnityEngine.Vector3(0, 0, -rightLaneLastVhcLength), 1f, avoidVehicleObstructionLayer))
						{
							tempScript.InitElement(randomizedPos);
							objectBoxCollider = tempScript.collider as UnityEngine.BoxCollider;
							rightLaneLastVhcZPos = camTransform.position.z;
							rightLaneLastVhcLength = objectBoxCollider.size.z * tempScript.objectTransform.localScale.z * 0.5f;
							anyLaneLastVhcZPos = rightLaneLastVhcZPos;
							anyLaneLastVhcLength = rightLaneLastVhcLength;
							randomNumber = UnityEngine.Random.Range(0, 101);
							prob01 = LevelsConfigurator.BASIC_CAR_PROB;
							prob02 = prob01 + LevelsConfigurator.SPORT_CAR_PROB;
							prob03 = prob02 + LevelsConfigurator.VAN_PROB;
							prob04 = prob03 + LevelsConfigurator.TRUCK_PROB;
							if (randomNumber > 0 && prob01 > 0 && randomNumber <= prob01)
							{
								tempPrefab = basicCarTaxiPrefab;
								nextVehicleTypeRightLane = NEXT_BASIC_CAR;
							}
							else if (randomNumber > 0 && prob02 > 0 && randomNumber > prob01 && randomNumber <= prob02)
							{
								tempPrefab = sportCarRedPrefab;
								nextVehicleTypeRightLane = NEXT_SPORT_CAR;
							}
							else if (randomNumber > 0 && prob03 > 0 && randomNumber > prob02 && randomNumber <= prob03)
							{
								tempPrefab = vanBluePrefab;
								nextVehicleTypeRightLane = NEXT_VAN;
							}
							else if (randomNumber > 0 && prob04 > 0 && randomNumber > prob03 && randomNumber <= prob04)
							{
								tempPrefab = truckPrefab;
								nextVehicleTypeRightLane = NEXT_TRUCK;
							}
							else
							{
								tempPrefab = null;
								nextVehicleTypeRightLane = NEXT_NONE;
								rightLaneLastVhcLength = 0;
								rightLaneNextVhcLength = 0;
								variableDistVehiclesRightLane = i;
							}
							if (nextVehicleTypeRightLane != NEXT_NONE)
							{
								objectBoxCollider = tempPrefab.collider as UnityEngine.BoxCollider;
								rightLaneNextVhcLength = objectBoxCollider.size.z * tempPrefab.localScale.z * 0.5f;
								anyLaneNextVhcLength = rightLaneNextVhcLength;
								variableDistVehiclesRightLane = UnityEngine.Random.Range(LevelsConfigurator.MIN_DIST_BTW_VEHICLES, LevelsConfigurator.MAX_DIST_BTW_VEHICLES);
							}
						}
						else if (!StageHandler.trafficMode)
							variableDistVehiclesRightLane = (int)(variableDistVehiclesRightLane + 2 * DEFAULT_DIST_BTW_VEHICLES);
						else
							variableDistVehiclesRightLane = (int)(variableDistVehiclesRightLane + DEFAULT_DIST_BTW_VEHICLES);
					}
				}
			}
			else
			{
				rightLaneLastVhcZPos = camTransform.position.z;
				if (StageHandler.trafficMode && nextVehicleTypeRightLane == NEXT_TRUCK)
				{
					nextVehicleTypeRightLane = NEXT_NONE;
					rightLaneLastVhcLength = 0;
					rightLaneNextVhcLength = 0;
					variableDistVehiclesRightLane = i;
				}
			}
		}
		// Middle lane, the last choice of the frame. It never rolls a truck, so
		// nextVehicleTypeMiddleLane only takes basic, sport, van or none.
		if (!laneHandled && !(distLane03 < safeDist03) && (distAnyLane >= safeDistAnyLane || StageHandler.trafficMode))
		{
			if (UnityEngine.Random.Range(0, 101) < LevelsConfigurator.LANE_MIDDLE_PROB && (!StageHandler.trafficMode || nextVehicleTypeMiddleLane != NEXT_TRUCK))
			{
				if (nextVehicleTypeMiddleLane == NEXT_NONE)
				{
					randomNumber = UnityEngine.Random.Range(0, 101);
					prob01 = LevelsConfigurator.BASIC_CAR_PROB;
					prob02 = prob01 + LevelsConfigurator.SPORT_CAR_PROB;
					prob03 = prob02 + LevelsConfigurator.VAN_PROB;
					if (randomNumber > 0 && prob01 > 0 && randomNumber <= prob01)
						possibleVehicleList = vehicleBasicCarList;
					else if (randomNumber > 0 && prob02 > 0 && randomNumber > prob01 && randomNumber <= prob02)
						possibleVehicleList = vehicleSportCarList;
					else if (randomNumber > 0 && prob03 > 0 && randomNumber > prob02 && randomNumber <= prob03)
						possibleVehicleList = vehicleVanList;
					else
					{
						possibleVehicleList = null;
						middleLaneLastVhcLength = 0;
						middleLaneNextVhcLength = 0;
						variableDistVehiclesMiddleLane = i;
					}
				}
				else if (nextVehicleTypeMiddleLane == NEXT_BASIC_CAR)
					possibleVehicleList = vehicleBasicCarList;
				else if (nextVehicleTypeMiddleLane == NEXT_SPORT_CAR)
					possibleVehicleList = vehicleSportCarList;
				else if (nextVehicleTypeMiddleLane == NEXT_VAN)
					possibleVehicleList = vehicleVanList;
				else if (nextVehicleTypeMiddleLane == NEXT_TRUCK)
					possibleVehicleList = vehicleTruckList;
				if (possibleVehicleList != null)
				{
					// Middle may become empty whenever it was not the last empty lane. A possible
					// rotation is therefore left, middle, right, middle.
					if (StageHandler.trafficMode && currentEmptyLane == NO_LANE && lastEmptyLane != MIDDLE_LANE)
					{
						currentEmptyLane = MIDDLE_LANE;
						variableDistVehiclesMiddleLane = LevelsConfigurator.DIST_EMPTY_LANE;
					}
					else if (StageHandler.trafficMode && currentEmptyLane == MIDDLE_LANE)
					{
						lastEmptyLane = currentEmptyLane;
						currentEmptyLane = NO_LANE;
					}
					else
					{
						tempScript = GetRandomFreeVehicle(possibleVehicleList);
					}
					if (tempScript != null)
					{
						randomizedPos = new UnityEngine.Vector3(StageHandler.LANE_MIDDLE_POS.x, 0, camTransform.position.z - DEFAULT_ELEMENTS_POS_FACTOR);
						avoidVehicleObstructionLayer = 1 << StageHandler.ENEMY_01;
						if (!UnityEngine.Physics.CheckCapsule(randomizedPos + new UnityEngine.Vector3(0, 0, middleLaneLastVhcLength), randomizedPos + new UnityEngine.Vector3(0, 0, -middleLaneLastVhcLength), 1f, avoidVehicleObstructionLayer))
						{
							tempScript.InitElement(randomizedPos);
							objectBoxCollider = tempScript.collider as UnityEngine.BoxCollider;
							middleLaneLastVhcZPos = camTransform.position.z;
							middleLaneLastVhcLength = objectBoxCollider.size.z * tempScript.objectTransform.localScale.z * 0.5f;
							anyLaneLastVhcZPos = middleLaneLastVhcZPos;
							anyLaneLastVhcLength = middleLaneLastVhcLength;
							randomNumber = UnityEngine.Random.Range(0, 101);
							prob01 = LevelsConfigurator.BASIC_CAR_PROB;
							prob02 = prob01 + LevelsConfigurator.SPORT_CAR_PROB;
							prob03 = prob02 + LevelsConfigurator.VAN_PROB;
							if (randomNumber > 0 && prob01 > 0 && randomNumber <= prob01)
							{
								tempPrefab = basicCarTaxiPrefab;
								nextVehicleTypeMiddleLane = NEXT_BASIC_CAR;
							}
							else if (randomNumber > 0 && prob02 > 0 && randomNumber > prob01 && randomNumber <= prob02)
							{
								tempPrefab = sportCarRedPrefab;
								nextVehicleTypeMiddleLane = NEXT_SPORT_CAR;
							}
							else if (randomNumber > 0 && prob03 > 0 && randomNumber > prob02 && randomNumber <= prob03)
							{
								tempPrefab = vanBluePrefab;
								nextVehicleTypeMiddleLane = NEXT_VAN;
							}
							else
							{
								tempPrefab = null;
								nextVehicleTypeMiddleLane = NEXT_NONE;
								middleLaneLastVhcLength = 0;
								middleLaneNextVhcLength = 0;
								variableDistVehiclesMiddleLane = i;
							}
							if (nextVehicleTypeMiddleLane != NEXT_NONE)
							{
								objectBoxCollider = tempPrefab.collider as UnityEngine.BoxCollider;
								middleLaneNextVhcLength = objectBoxCollider.size.z * tempPrefab.localScale.z * 0.5f;
								anyLaneNextVhcLength = middleLaneNextVhcLength;
								variableDistVehiclesMiddleLane = UnityEngine.Random.Range(LevelsConfigurator.MIN_DIST_BTW_VEHICLES, LevelsConfigurator.MAX_DIST_BTW_VEHICLES);
							}
						}
						else if (!StageHandler.trafficMode)
							variableDistVehiclesMiddleLane = (int)(variableDistVehiclesMiddleLane + 2 * DEFAULT_DIST_BTW_VEHICLES);
						else
							variableDistVehiclesMiddleLane = (int)(variableDistVehiclesMiddleLane + DEFAULT_DIST_BTW_VEHICLES);
					}
				}
			}
			else
			{
				middleLaneLastVhcZPos = camTransform.position.z;
				if (StageHandler.trafficMode && nextVehicleTypeMiddleLane == NEXT_TRUCK)
				{
					nextVehicleTypeMiddleLane = NEXT_NONE;
					middleLaneLastVhcLength = 0;
					middleLaneNextVhcLength = 0;
					variableDistVehiclesMiddleLane = i;
				}
			}
		}
		// distBonusesGen is the distance since the last coin run ended, distBonuses01 the length
		// of the current run, and distBonuses02 the distance from the camera to the last coin.
		float distBonusesGen = UnityEngine.Mathf.Abs(camTransform.position.z - lastCoinsGenerationZPos);
		float distBonuses01 = UnityEngine.Mathf.Abs(lastCoinZPos - firstCoinZPos);
		float distBonuses02 = UnityEngine.Mathf.Abs(camTransform.position.z - lastCoinZPos);
		float distBonuses03 = UnityEngine.Mathf.Abs(camTransform.position.z - lastStarZPos);
		float distBonuses04 = UnityEngine.Mathf.Abs(camTransform.position.z - lastMagnetZPos);
		// Coins are laid only once 250 units have passed since the previous run ended.
		if (!(distBonusesGen < DEFAULT_COINS_GEN_DIST))
		{
			// The run length limit is 130 + (90 - 15 * coinsFrequencyLevel), so level 2 gives 190
			// units. Reaching it ends the run in the else branch.
			if (!(distBonuses01 >= DEFAULT_COINS_GEN_LENGHT + (90 - LoopHandler.coinsFrequencyLevel * 15)))
			{
				// The camera must be at least one coin spacing, 4 + (9 - 1.5 * level), away from
				// the last coin.
				if (!(distBonuses02 < DEFAULT_DIST_BTW_BONUSES + (9f - LoopHandler.coinsFrequencyLevel * 1.5f)))
				{
					// If the run's last coin lies within 52 units of the camera z (0.65 of the
					// offset), it is pulled back to the spawn line at camera z minus 80, and the
					// loop below continues from there.
					if (lastCoinZPos != 0)
					{
						if (!(lastCoinZPos < camTransform.position.z - DEFAULT_ELEMENTS_POS_FACTOR * 0.65f))
							lastCoinZPos = camTransform.position.z - DEFAULT_ELEMENTS_POS_FACTOR;
					}
					// Places coins until the last one lies below the spawn line. A fresh run
					// (lastCoinZPos of 0) starts at camera z - 80 and records that as its first
					// coin. The loop then runs once more, because the value equals the bound, and
					// places a second coin one spacing further on. A z of exactly 0 counts as no
					// run.
					while (lastCoinZPos >= camTransform.position.z - DEFAULT_ELEMENTS_POS_FACTOR)
					{
						if (lastCoinZPos == 0)
						{
							lastCoinZPos = camTransform.position.z - DEFAULT_ELEMENTS_POS_FACTOR;
							firstCoinZPos = lastCoinZPos;
						}
						else
							lastCoinZPos -= DEFAULT_DIST_BTW_BONUSES + (9f - LoopHandler.coinsFrequencyLevel * 1.5f);
						// Picks one lane for this coin. The lane must be more than 30 units plus
						// its last vehicle's half-length past that vehicle, still at least 12
						// units short of its spacing sum, and have a spacing sum no smaller than
						// the other two. Lanes are checked left, then right, then middle. If none
						// qualifies, the coin is skipped but lastCoinZPos still advances.
						bool noFreeCoinLane = false;
						if (!(distLane01 <= DEFAULT_DIST_BTW_VEHICLES * 5f + leftLaneLastVhcLength) && !(distLane01 >= safeDist01 - DEFAULT_DIST_BTW_VEHICLES * 2f) && !(safeDist01 < safeDist02) && !(safeDist01 < safeDist03))
						{
							randomizedPos = new UnityEngine.Vector3(StageHandler.LANE_LEFT_POS.x, bonusCoinPrefab.position.y, lastCoinZPos);
						}
						else if (!(distLane02 <= DEFAULT_DIST_BTW_VEHICLES * 5f + rightLaneLastVhcLength) && !(distLane02 >= safeDist02 - DEFAULT_DIST_BTW_VEHICLES * 2f) && !(safeDist02 < safeDist01) && !(safeDist02 < safeDist03))
						{
							randomizedPos = new UnityEngine.Vector3(StageHandler.LANE_RIGHT_POS.x, bonusCoinPrefab.position.y, lastCoinZPos);
						}
						else if (!(distLane03 <= DEFAULT_DIST_BTW_VEHICLES * 5f + middleLaneLastVhcLength) && !(distLane03 >= safeDist03 - DEFAULT_DIST_BTW_VEHICLES * 2f) && !(safeDist03 < safeDist01) && !(safeDist03 < safeDist02))
						{
							randomizedPos = new UnityEngine.Vector3(StageHandler.LANE_MIDDLE_POS.x, bonusCoinPrefab.position.y, lastCoinZPos);
						}
						else
							noFreeCoinLane = true;
						// Takes the first free coin in the pool of 40. When all are in use, the
						// coin is dropped.
						if (!noFreeCoinLane)
						{
							foreach (BonusHandler coinScript in bonusCoinList)
							{
								if (coinScript.isFree)
								{
									coinScript.InitElement(randomizedPos);
									break;
								}
							}
						}
					}
				}
			}
			else
			{
				// When a run is complete, its end z becomes the start of the cooldown and both
				// coin positions return to 0.
				lastCoinsGenerationZPos = lastCoinZPos;
				firstCoinZPos = lastCoinZPos = 0;
			}
		}
		else if (!(distBonuses01 >= DEFAULT_COINS_GEN_LENGHT))
		{
			// During the cooldown, a run shorter than DEFAULT_COINS_GEN_LENGHT is cleared, so the
			// next run starts fresh.
			firstCoinZPos = lastCoinZPos = 0;
		}
		// Star distance is 1000 + (1200 - 200 * starsFrequencyLevel), for example 1800 at level 2.
		// The check also requires the first pooled magnet to report isFree.
		if (!(distBonuses03 < DEFAULT_STARS_GEN_DIST + (1200 - LoopHandler.starsFrequencyLevel * 200)) && bonusMagnetList[0].isFree)
		{
			// No stars are placed in traffic mode. A failed roll restarts the wait from the camera
			// z.
			if (UnityEngine.Random.Range(0, 101) < LevelsConfigurator.BONUS_STAR_PROB && !StageHandler.trafficMode)
			{
				// Uses the same half-lane side roll as the bikers, with y taken from the star
				// prefab.
				sideRoll = UnityEngine.Random.Range(1, 101);
				if (sideRoll <= 50)
				{
					randomizedPos = new UnityEngine.Vector3(StageHandler.LANE_LEFT_POS.x * 0.5f, bonusStarPrefab.position.y, camTransform.position.z - DEFAULT_ELEMENTS_POS_FACTOR);
				}
				else if (sideRoll <= 100)
				{
					randomizedPos = new UnityEngine.Vector3(StageHandler.LANE_RIGHT_POS.x * 0.5f, bonusStarPrefab.position.y, camTransform.position.z - DEFAULT_ELEMENTS_POS_FACTOR);
				}
				foreach (BonusHandler starScript in bonusStarList)
				{
					if (starScript.isFree)
					{
						starScript.InitElement(randomizedPos);
						lastStarZPos = randomizedPos.z;
						break;
					}
				}
			}
			else
				lastStarZPos = camTransform.position.z;
		}
		// Magnet rule: 1500 units since the last one, the first pooled star must report isFree,
		// and PlayerHandler.enableMagnet must be off.
		if (!(distBonuses04 < DEFAULT_MAGNETS_GEN_DIST) && bonusStarList[0].isFree && !PlayerHandler.enableMagnet)
		{
			// Same roll-and-restart pattern as the star, using BONUS_MAGNET_PROB and the magnet
			// prefab's y.
			if (UnityEngine.Random.Range(0, 101) < LevelsConfigurator.BONUS_MAGNET_PROB && !StageHandler.trafficMode)
			{
				sideRoll = UnityEngine.Random.Range(1, 101);
				if (sideRoll <= 50)
				{
					randomizedPos = new UnityEngine.Vector3(StageHandler.LANE_LEFT_POS.x * 0.5f, bonusMagnetPrefab.position.y, camTransform.position.z - DEFAULT_ELEMENTS_POS_FACTOR);
				}
				else if (sideRoll <= 100)
				{
					randomizedPos = new UnityEngine.Vector3(StageHandler.LANE_RIGHT_POS.x * 0.5f, bonusMagnetPrefab.position.y, camTransform.position.z - DEFAULT_ELEMENTS_POS_FACTOR);
				}
				foreach (BonusHandler magnetScript in bonusMagnetList)
				{
					if (magnetScript.isFree)
					{
						magnetScript.InitElement(randomizedPos);
						lastMagnetZPos = randomizedPos.z;
						break;
					}
				}
			}
			else
				lastMagnetZPos = camTransform.position.z;
		}
	}

	/// <summary>
	/// Disables Update, drops every pool reference and resets all spacing, coin and biker state to
	/// its start values. The pooled objects are not destroyed here, and Init must run before the
	/// component is used again.
	/// </summary>
	public virtual void Clear()
	{
		enabled = false;
		((System.Collections.CollectionBase)freeEnemyList).Clear();
		freeEnemyList = null;
		bikerRivalList = null;
		bikerCopList = null;
		vehicleBasicCarList = null;
		vehicleSportCarList = null;
		vehicleVanList = null;
		vehicleTruckList = null;
		bonusCoinList = null;
		bonusStarList = null;
		bonusMagnetList = null;
		// Statics are reset too, because they are shared beyond this instance.
		currentBiker = BIKER_NONE;
		nextBiker = BIKER_NONE;
		lastRivalZPos = 0;
		lastCopZPos = 0;
		nextVehicleTypeLeftLane = NEXT_NONE;
		nextVehicleTypeRightLane = NEXT_NONE;
		nextVehicleTypeMiddleLane = NEXT_NONE;
		leftLaneLastVhcZPos = 0;
		rightLaneLastVhcZPos = 0;
		middleLaneLastVhcZPos = 0;
		anyLaneLastVhcZPos = 0;
		leftLaneLastVhcLength = 0;
		rightLaneLastVhcLength = 0;
		middleLaneLastVhcLength = 0;
		anyLaneLastVhcLength = 0;
		leftLaneNextVhcLength = 0;
		rightLaneNextVhcLength = 0;
		middleLaneNextVhcLength = 0;
		anyLaneNextVhcLength = 0;
		variableDistVehiclesLeftLane = 0;
		variableDistVehiclesRightLane = 0;
		variableDistVehiclesMiddleLane = 0;
		firstCoinZPos = 0;
		lastCoinZPos = 0;
		lastStarZPos = 0;
		lastMagnetZPos = 0;
		lastCoinsGenerationZPos = 0;
		currentEmptyLane = NO_LANE;
		lastEmptyLane = NO_LANE;
	}

	/// <summary>
	/// Collects the free members of the given pool into freeEnemyList and returns one chosen
	/// uniformly at random, or null if none are free. For example, with 5 of 16 basic cars free,
	/// Range(0, 5) picks index 0 to 4 of the free copy. Every entry of the pool must be non-null.
	/// </summary>
	private EnemyHandler GetRandomFreeVehicle(EnemyHandler[] selectedEnemyList)
	{
		((System.Collections.CollectionBase)freeEnemyList).Clear();
		EnemyHandler[] temporalEnemyList = null;
		EnemyHandler result = null;
		int i;
		int tempLength = selectedEnemyList.Length;
		for (i = 0; i < tempLength; i++)
		{
			if (selectedEnemyList[i].isFree)
				freeEnemyList.Add(selectedEnemyList[i]);
		}
		if (freeEnemyList.length >= 1)
		{
			// ToBuiltin copies the UnityScript Array into a typed array so it can be indexed.
			temporalEnemyList = (EnemyHandler[])freeEnemyList.ToBuiltin(typeof(EnemyHandler));
			result = temporalEnemyList[UnityEngine.Random.Range(0, temporalEnemyList.Length)];
		}
		else
			result = null;
		return result;
	}
}
