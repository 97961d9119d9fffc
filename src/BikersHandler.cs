/*
 * Drives one pooled motorbike, either a rival or a cop chosen by the type field, that moves toward
 * negative z each frame and changes lanes between fixed x targets. Start finds the camera and
 * frees the element at once, so the bike stays inactive until InitElement resets every field, sets
 * a start position and marks it active. Update runs a state machine: BORN starts the sound, LIVE
 * chooses a substate (NONE, EVADE, ESCAPE) from the bounding sensors and the distance to the
 * camera or player, then turns acceleration and the steer target into movement, tilt and steering
 * animation, and DEAD lets the chassis tumble while slowing down. OnTriggerEnter moves a rival to
 * DEAD when the player touches it and spawns the ragdoll that the DEAD branch launches. Static
 * fields such as currentSpeed and copVisibility are shared by every instance.
 */
using UnityEngine;

[System.Serializable]
public class BikersHandler : MonoBehaviour
{
	/// <summary>
	/// These int codes share one number space and are all distinct, so state, subState, steerState
	/// and speedState can each be compared against any of them without collisions.
	/// </summary>
	public static int NONE = -1;
	public static int LIVE = 1;
	public static int DEAD = 2;
	public static int EVADE = 3;
	public static int ESCAPE = 11;
	
	public static int BORN = 0;
	
	public static int TYPE_RIVAL = 4;
	public static int TYPE_COP = 5;
	
	public static int STEER_END = 6;
	public static int STEER_LEFT = 7;
	public static int STEER_RIGHT = 8;
	
	public static int WAIT_PLAYER = 9;		//player out of camera
	public static int INCREASE_SPEED = 10;	//player in camera
	
	/// <summary>
	/// Copied from PlayerHandler.Z_SPEED when this class is first initialised; currentSpeed is
	/// always this base value multiplied by acceleration.
	/// </summary>
	public static float Z_SPEED = PlayerHandler.Z_SPEED;
	public static float X_SPEED = 0.08f;
	
	/// <summary>
	/// Multipliers on Z_SPEED: acceleration 0.3 moves the bike at 30% of the base speed, 2.5 at
	/// 250%.
	/// </summary>
	public static float Z_MIN_ACC = 0.3f;
	public static float Z_MID_ACC = 1.3f;
	public static float Z_MAX_ACC = 2.5f;
	
	/// <summary>
	/// Degrees of yaw and roll reached when yRotAcc is 1; the roll also drives the Steer animation
	/// pose.
	/// </summary>
	public static float MAX_Y_ROT = 10;
	public static float MAX_Z_ROT = 22;
	
	/// <summary>
	/// A bike waiting in WAIT_PLAYER switches to INCREASE_SPEED once its z is within this distance
	/// of the camera; the rival also uses it as the reference gap for speeding up.
	/// </summary>
	public static float Z_DIST_FROM_CAMERA = 40;
	
	/// <summary>
	/// A live cop is freed once it is more than this far ahead of the camera on the positive z
	/// side.
	/// </summary>
	public static float MAX_Z_DIST_CAMERA_COOP = 40;
	/// <summary>
	/// Cop-to-player z gap beyond which the chase rules apply; inside it the cop settles near the
	/// player's speed.
	/// </summary>
	public static float MAX_Z_DIST_PLAYER_COOP = 10;
	
	/// <summary>
	/// waitTTL is drawn from this range, shifted down for lower cop levels; for example level 1
	/// uses Random.Range(7, 9) seconds.
	/// </summary>
	public static float WAIT_TTL_MIN = 12f;		//before cop start escape
	public static float WAIT_TTL_MAX = 17f;
	
	public static float ALIGNMENT_TTL = 5f;		//cop alignment in (sec)
	public static float ALIGNMENT_TTL_MIN = 1.5f;	//if cop > player
	
	/// <summary>
	/// Lower bound of speedMod and the reset value of xSpeedToReach after every finished lane
	/// change.
	/// </summary>
	public static float MIN_X_SPEED = EnemyHandler.BASE_Z_SPEED + 40;	//speed reducer for avoidance
	/// <summary>
	/// Upper bound of speedMod, equal to Z_SPEED * 2.5, which limits how fast a lane change can go.
	/// </summary>
	public static float MAX_Z_SPEED = Z_SPEED * Z_MAX_ACC;				//limit evasion
	
	/// <summary>
	/// speedSubState value while the cop copies the player's acceleration for a limited time.
	/// </summary>
	public static int ALIGN_WITH_PLAYER = 12;
	
	/// <summary>
	/// The cop lights swap every LIGHT_TTL seconds, so one red-blue cycle lasts 0.4 seconds.
	/// </summary>
	public static int LIGHT_RED = 13;		//cop
	public static int LIGHT_BLUE = 14;
	public static float LIGHT_TTL = 0.2f;
	
	public static float MAX_COLLIDER_SIZE = 15f;
	
	//velocita massima controllo collider
	public static float MAX_SPEED = 31f;
	
	
	/// <summary>
	/// Points passed to ScoreHandler.ComputeScore when the player hits a rival.
	/// </summary>
	[System.NonSerialized]
	public static int ENEMY_SCORE = 500;
	
	/// <summary>
	/// Static, so every BikersHandler shares one value; each live bike overwrites it every frame,
	/// and EVADE compares vehicles ahead against it.
	/// </summary>
	[System.NonSerialized]
	public static float currentSpeed = Z_SPEED;
	
	/// <summary>
	/// True while the element sits deactivated in the pool; InitElement clears it and FreeElement
	/// sets it again.
	/// </summary>
	public bool isFree = true;
	public int type = NONE;
	
	public int state = NONE;
	public int steerState = NONE;
	public int speedState = WAIT_PLAYER;
	public int speedSubState = NONE;
	public int subState = NONE;
	
	/// <summary>
	/// During EVADE this drops to the speed of the slowest vehicle ahead that is slower than this
	/// bike; speedMod is currentSpeed minus this value, so a lower value gives a faster sideways
	/// move.
	/// </summary>
	public float xSpeedToReach = MIN_X_SPEED;
	
	/// <summary>
	/// Tilt blend from 0 to 1 that scales yaw and roll while steering and unwinds after a lane
	/// change ends.
	/// </summary>
	private float yRotAcc = 0;
	
	/// <summary>
	/// Local Euler angles reused across frames; y 180 is straight ahead, and STEER_END and the
	/// animation read the sign of z left by the previous steer.
	/// </summary>
	public Vector3 rotVec = new Vector3(0, 180, 0);
	
	/// <summary>
	/// Target x of the current lane change; movement stops and snaps to it once the bike reaches or
	/// passes it.
	/// </summary>
	public float xToReach = -1f;	//-1: esterno 2: interno
	public float acceleration = 1f;	//acc per modificare velocita
	/// <summary>
	/// Counts seconds spent in INCREASE_SPEED; reaching waitTTL puts the bike into ESCAPE.
	/// </summary>
	private float waitTimer = 0;	//par. attesa
	private float waitTTL = WAIT_TTL_MAX;	//ttl attesa prima dell'attacco-fuga
	/// <summary>
	/// Seconds spent in ALIGN_WITH_PLAYER; reset each time the cop leaves that substate.
	/// </summary>
	private float playerAlignmentTimer = 0;
	private int lightState = LIGHT_RED;
	private float lightTimer = 0;
	/// <summary>
	/// reachSpeed1 caps the cop's acceleration while it is more than MAX_Z_DIST_PLAYER_COOP ahead
	/// of the player in z, reachSpeed2 caps it near the player and while aligned; only cop levels 1
	/// to 3 set them, other levels keep earlier values.
	/// </summary>
	private float reachSpeed1;
	private float reachSpeed2;

	//staccato dai parenti
	public Transform objectTransform;

	
	private Renderer objectRenderer;
	/// <summary>
	/// Found by name in Start; every distance check and FreeElement read its z.
	/// </summary>
	private Transform cameraTransform;
	
	//cop visibility
	[System.NonSerialized]
	public static bool copVisibility = false;
	
	/// <summary>
	/// Trigger sensors listing vehicles ahead, to the left and to the right; an empty list means
	/// that side is free for a lane change.
	/// </summary>
	public BoundingHandler boundingUp;
	public BoundingHandler boundingLeft;
	public BoundingHandler boundingRight;
	public Transform bikerTransform;
	public Transform chassisTransform;
	public Rigidbody chassisRigidbody;
	public BoxCollider chassisCollider;
	/// <summary>
	/// Instantiated when the player hits a rival; ragdollRigidbody holds its Rigidbody so the DEAD
	/// branch can launch it.
	/// </summary>
	public Transform ragdollPrefab;
	private Rigidbody ragdollRigidbody;
	public GameObject bikeShadowGO;
	
	public Transform frontWheel;
	public Transform rearWheel;
	public GameObject lightRedGO;
	public GameObject lightBlueGO;
	public Transform lightsTransform;
	
	//suono sirena
	public AudioClip copSirenAClip;
	
	//***** eventi *****
	
	public void LoadInGameAssets(){}
	
	public void UnloadInGameAssets(){}
	
	/// <summary>
	/// Returns the bike to the pool: clears shared generator and cop flags, records the camera z
	/// where a rival or cop left, drops the audio clip and deactivates the object.
	/// </summary>
	public void FreeElement()
	{
		isFree = true;
		
		if(type == TYPE_COP)
			copVisibility = false;
		
		// Cleared for any type, so the generator sees no active biker after any free.
		ElementsGenerator.currentBiker = ElementsGenerator.BIKER_NONE;
		
		// Reads cameraTransform, so Start must have found the camera before its first FreeElement
		// call.
		if(type == TYPE_RIVAL)
			ElementsGenerator.lastRivalZPos = cameraTransform.position.z;
		else if(type == TYPE_COP)
			ElementsGenerator.lastCopZPos = cameraTransform.position.z;
			
		// With the clip null, Update's resume check, which needs a clip, no longer restarts the
		// siren on a reused bike.
		if(audio != null && audio.clip != null){
			audio.clip = null;
		}
		gameObject.SetActive(false);
	}
	
	/// <summary>
	/// Prepares a pooled bike for reuse at pos; every per-run field is reset here because the same
	/// instance serves several appearances.
	/// </summary>
	public void InitElement(Vector3 pos)
	{
		isFree = false;
		
		if(type == TYPE_COP)
			copVisibility = false;
		
		if(type == TYPE_RIVAL)
			ElementsGenerator.currentBiker = ElementsGenerator.BIKER_RIVAL;
		else if(type == TYPE_COP)
			ElementsGenerator.currentBiker = ElementsGenerator.BIKER_COP;
		
		// Only cops move on to BORN further down; for other types state stays NONE in this method.
		state = NONE;
		
		// Puts the bike back to facing straight ahead with no tilt, since a previous run may have
		// left it rolled.
		rotVec.x = rotVec.z = 0;
		rotVec.y = 180;
		objectTransform.localEulerAngles = rotVec;
			
		objectTransform.position = pos;
		gameObject.SetActive(true);
		// Needed because OnTriggerEnter disables the collider when a rival is hit.
		collider.enabled = true;
		
		// Normalized time 0.5 is the straight pose of Steer; a fade time of 0 applies it at once.
		animation["Steer"].normalizedTime = 0.5f;
		animation.CrossFade("Steer", 0);
		
		//set speed
		currentSpeed = Z_SPEED;
		
		//reset state
		subState = NONE;
		speedState = WAIT_PLAYER;
		speedSubState = NONE;
		steerState = NONE;
		
		//set xSpeedToReach
		xSpeedToReach = MIN_X_SPEED;
		
		//RESET Y ROT
		yRotAcc = 0;
		
		xToReach = -1f;
		// Every bike starts at the slowest multiplier, 30% of Z_SPEED.
		acceleration = Z_MIN_ACC;
		
		waitTimer = 0;
		
		if(type == TYPE_COP){
			state = BORN;
			// Level picks the speed caps and waiting time; for example level 2 gives reachSpeed1
			// 1.44, reachSpeed2 1.42 and waitTTL from Random.Range(9, 11).
			int level = LevelsConfigurator.COP_LEVEL;
			if(level == 1){
				reachSpeed1 = Z_MID_ACC + 0.12f;
				reachSpeed2 = Z_MID_ACC + 0.10f;
				waitTTL = Random.Range(WAIT_TTL_MIN-5f, WAIT_TTL_MAX-8f);
			}else if(level == 2){
				reachSpeed1 = Z_MID_ACC + 0.14f;
				reachSpeed2 = Z_MID_ACC + 0.12f;
				waitTTL = Random.Range(WAIT_TTL_MIN-3f, WAIT_TTL_MAX-6f);
			}else if(level == 3){
				reachSpeed1 = Z_MID_ACC + 0.16f;
				reachSpeed2 = Z_MID_ACC + 0.14f;
				waitTTL = Random.Range(WAIT_TTL_MIN, WAIT_TTL_MAX);
			}
			
			//set pos lights 0
			//zpos
			Vector3 lightPos = lightsTransform.localPosition;
			// Puts the light rig back at its local origin at scale 1, the placement Update uses
			// once the cop is beside itself rather than near the player.
			lightPos.z = 0;
			lightsTransform.localPosition = lightPos;
			//ypos
			lightPos = lightsTransform.localPosition;
			lightPos.y = 0;
			lightsTransform.localPosition = lightPos;
			//xpos
			lightPos = lightsTransform.localPosition;
			lightPos.x = 0;
			lightsTransform.localPosition = lightPos;
			
			float scale = 1;
			//set lights scale 1
			//zscale
			Vector3 lightScale = lightsTransform.localScale;
			lightScale.z = scale;
			lightsTransform.localScale = lightScale;
			//yscale
			lightScale = lightsTransform.localScale;
			lightScale.y = scale;
			lightsTransform.localScale = lightScale;
			//xscale
			lightScale = lightsTransform.localScale;
			lightScale.x = scale;
			lightsTransform.localScale = lightScale;
		}else{
			// Non-cop bikes always wait the full 12 to 17 second range.
			waitTTL = Random.Range(WAIT_TTL_MIN, WAIT_TTL_MAX);
		}
		
		playerAlignmentTimer = 0;
	
		lightState = LIGHT_RED;
		lightTimer = 0;
		
		// Shows the rider and shadow again, since a rival hit hides both.
		bikerTransform.gameObject.SetActive(true);
		bikeShadowGO.SetActive(true);
		
		// The chassis stays kinematic, gravity-free and without collision until the DEAD branch
		// switches on physics.
		chassisCollider.enabled = false;
		chassisTransform.localPosition = Vector3.zero;
		chassisTransform.localRotation = Quaternion.identity;
		
		chassisRigidbody.useGravity = false;
		chassisRigidbody.isKinematic = true;
		
		// Drops sensor entries left over from the previous run so old vehicles do not trigger
		// evasion.
		boundingUp.aheadVehicleList.Clear();
		boundingLeft.onTheLeftVehicleList.Clear();
		boundingRight.onTheRightVehicleList.Clear();
	}
	
	public void Start()
	{
		objectTransform = transform;
		objectRenderer = renderer;
		
		// Must run before FreeElement below, which reads the camera position.
		cameraTransform = GameObject.Find("Camera").transform;
		
		//game singleton
		LoadInGameAssets();
		
		//free
		FreeElement();
	}
	
	/// <summary>
	/// Per-frame logic; it does nothing while paused, caps the time step, then runs the branch for
	/// the current state.
	/// </summary>
	public void Update()
	{
		// While paused the siren is paused and the steer animation stopped, and the early return
		// keeps every timer and position frozen.
		if(LoopHandler.gameInPause){
			//player pausa anche motore e sirena
			if(audio != null && audio.isPlaying && type == TYPE_COP && audio.clip != null){
				audio.Pause();
			}
			
			if(animation.isPlaying)
				animation.Stop("Steer");
			
			return;
		}
		
		//resume sirena
		if(audio != null && !audio.isPlaying && type == TYPE_COP && audio.clip != null)
			audio.Play();
		
		// Long frames are clamped to 0.0625 s (1/16 s); a 0.2 s frame moves the bike and advances
		// timers as if only 0.0625 s had passed.
		var deltaTime = Time.deltaTime;
		if(deltaTime > 0.0625f)
			deltaTime = 0.0625f;
			
		// BORN lasts one frame: it starts the looping siren for a cop or a laugh for a rival when
		// sound is on, then moves to LIVE.
		if(state == BORN){
			
			if(audio != null && LoopHandler.enableSound != 0){
				if(type == TYPE_COP){
					audio.clip = copSirenAClip;
					audio.loop = true;
					audio.Play();
				}else if(type == TYPE_RIVAL){
					AudioManager.PlaySoundFX(AudioManager.RIVAL_LAUGH);
				}
			}
			
			state = LIVE;
			
		}else if(state == LIVE){
			
			int i;
			EnemyHandler enemyScript;
			
			if(type == TYPE_RIVAL){
				//possibile sovrapposizione
				if(speedState == WAIT_PLAYER){
					// The rival waits until it comes within 40 z units of the camera before its
					// wait timer starts.
					if(Mathf.Abs(objectTransform.position.z - cameraTransform.position.z) <= Z_DIST_FROM_CAMERA){
						speedState = INCREASE_SPEED;
					}
				}else if(speedState == INCREASE_SPEED){
					// After waitTTL seconds the rival switches to ESCAPE, and nothing in this
					// method switches it back before the next InitElement.
					if(waitTimer < waitTTL)
						waitTimer += deltaTime;
					else
						subState = ESCAPE;
				}
				
				//resetOK
				if(speedState == WAIT_PLAYER){
					acceleration = Z_MIN_ACC;
				}else if(speedState == INCREASE_SPEED){
					if(subState != ESCAPE){
						var zDist = Mathf.Abs(objectTransform.position.z - cameraTransform.position.z);
						// Acceleration only grows here: at 0.3 with the camera 30 units away and
						// deltaTime 0.02, tempAcc is 0.3 + 10 * 0.02 = 0.5, clamped to 0.3 to 1.3;
						// when the gap exceeds 40 the term is negative and the old value is kept.
						var tempAcc = Mathf.Clamp(acceleration + (Z_DIST_FROM_CAMERA - zDist) * deltaTime, Z_MIN_ACC, Z_MID_ACC);
						if(tempAcc > acceleration)
							acceleration = tempAcc;
					}
				}		
				
				// A vehicle ahead starts EVADE unless the bike sits exactly on x -2 or +2; on
				// those two positions, with nothing ahead, it instead tries a random lane change.
				if(subState == NONE){
					if(boundingUp.aheadVehicleList.length > 0)
						//if if not coop assoluta
						if(!Mathf.Approximately(objectTransform.position.x, -2f) && !Mathf.Approximately(objectTransform.position.x, 2f))
							subState = EVADE;
						
					if(boundingUp.aheadVehicleList.length == 0)
						//if if coop assoluta
						if(Mathf.Approximately(objectTransform.position.x, -2f) || Mathf.Approximately(objectTransform.position.x, 2f))
							if(steerState == NONE && speedState == INCREASE_SPEED){
								// Random.Range with ints excludes the maximum, so randomDir is 0
								// or 1; 0 tries right first, 1 tries left first, and a blocked
								// side falls back to the other.
								var randomDir = Random.Range(0,2);
								if(randomDir == 0){
									if(boundingRight.onTheRightVehicleList.length == 0){
										steerState = STEER_RIGHT;
										// Right lowers x and left raises it, so from -2 the
										// targets are -4 or 0, and from 2 they are 0 or 4.
										if(Mathf.Approximately(objectTransform.position.x, -2f))
											xToReach = -4f;
										else if(Mathf.Approximately(objectTransform.position.x, 2f))
											xToReach = 0f;
									}else if(boundingLeft.onTheLeftVehicleList.length == 0){
										steerState = STEER_LEFT;
										if(Mathf.Approximately(objectTransform.position.x, -2f))
											xToReach = 0f;
										else if(Mathf.Approximately(objectTransform.position.x, 2f))
											xToReach = 4f;
									}
								}else{
									if(boundingLeft.onTheLeftVehicleList.length == 0){
										steerState = STEER_LEFT;
										if(Mathf.Approximately(objectTransform.position.x, -2f))
											xToReach = 0f;
										else if(Mathf.Approximately(objectTransform.position.x, 2f))
											xToReach = 4f;
									}else if(boundingRight.onTheRightVehicleList.length == 0){
										steerState = STEER_RIGHT;
										if(Mathf.Approximately(objectTransform.position.x, -2f))
											xToReach = -4f;
										else if(Mathf.Approximately(objectTransform.position.x, 2f))
											xToReach = 0f;
									}
								}
							}
				}else if(subState == EVADE){
					//robust
					for(i = 0; i < boundingUp.aheadVehicleList.length; i++){
						// Null entries are removed, and i is decremented so the element that
						// shifted into slot i is not skipped.
						enemyScript = (EnemyHandler)boundingUp.aheadVehicleList[i];
						if(enemyScript == null){
							boundingUp.aheadVehicleList.RemoveAt(i);
							i--;//progressivo
							continue;
						}
						// Keeps the speed of the slowest vehicle ahead that is slower than
						// currentSpeed, which widens speedMod and speeds up the sideways move.
						if(enemyScript.currentSpeed < currentSpeed && enemyScript.currentSpeed < xSpeedToReach)
							xSpeedToReach = enemyScript.currentSpeed;
					}
									
					//allow eva
					if(steerState == NONE && speedState == INCREASE_SPEED){
						// Steers right if that side is free and x is above -2, otherwise left if
						// free and below 2; a middle bike targets -2 or 2, an outer bike moves
						// back to -2 or 2.
						if(boundingRight.onTheRightVehicleList.length == 0 && objectTransform.position.x > -2f){
							steerState = STEER_RIGHT;
							if(objectTransform.position.x < 2f && objectTransform.position.x > -2f)
								xToReach = -2f;
							else if(objectTransform.position.x > 2f)
								xToReach = 2f;
							
						}else if(boundingLeft.onTheLeftVehicleList.length == 0 && objectTransform.position.x < 2f){
							steerState = STEER_LEFT;
							if(objectTransform.position.x < 2f && objectTransform.position.x > -2f)
								xToReach = 2f;
							else if(objectTransform.position.x < -2f)
								xToReach = -2f;
							
						}else{
							// With both sides blocked or out of range, a random side is chosen
							// without checking the sensors.
							var randomDir = Random.Range(0,2);
							if(randomDir == 0){
								if(objectTransform.position.x > -2f){
									steerState = STEER_RIGHT;
									if(objectTransform.position.x < 2f && objectTransform.position.x > -2f)
										xToReach = -2f;
									else if(objectTransform.position.x > 2f)
										xToReach = 2f;
								}else{
									steerState = STEER_LEFT;
									if(objectTransform.position.x < 2f && objectTransform.position.x > -2f)
										xToReach = 2f;
									else if(objectTransform.position.x < -2f)
										xToReach = -2f;
								}
							}else if(randomDir == 1){
								if(objectTransform.position.x < 2f){
									steerState = STEER_LEFT;
									if(objectTransform.position.x < 2f && objectTransform.position.x > -2f)
										xToReach = 2f;
									else if(objectTransform.position.x < -2f)
										xToReach = -2f;
								}else{
									steerState = STEER_RIGHT;
									if(objectTransform.position.x < 2f && objectTransform.position.x > -2f)
										xToReach = -2f;
									else if(objectTransform.position.x > 2f)
										xToReach = 2f;
								}
							}
						}
					}
				}else if(subState == ESCAPE){
					//conc acc
					acceleration = Mathf.Clamp(acceleration + deltaTime * 0.5f, Z_MIN_ACC, Z_MAX_ACC);
					
					//if if not coop assoluta
					if(!Mathf.Approximately(objectTransform.position.x, +2f))
						//if if not coop assoluta
						if(!Mathf.Approximately(objectTransform.position.x, +2f))
						if(steerState == NONE){
							//allow eva
							if(boundingRight.onTheRightVehicleList.length == 0 && objectTransform.position.x > -2f){
								// In ESCAPE the rival's acceleration climbs 0.5 per second up to
								// 2.5, so from 1.3 it tops out after 2.4 seconds; lane choice
								// follows the EVADE rules but needs no INCREASE_SPEED and is
								// skipped while x is exactly +2.
								steerState = STEER_RIGHT;
								if(objectTransform.position.x < 2f && objectTransform.position.x > -2f)
									xToReach = -2f;
								else if(objectTransform.position.x > 2f)
									xToReach = 2f;
								
							}else if(boundingLeft.onTheLeftVehicleList.length == 0 && objectTransform.position.x < 2f){
								steerState = STEER_LEFT;
								if(objectTransform.position.x < 2f && objectTransform.position.x > -2f)
									xToReach = 2f;
								else if(objectTransform.position.x < -2f)
									xToReach = -2f;
								
							}else{
								var randomDir = Random.Range(0,2);
								if(randomDir == 0){
									if(objectTransform.position.x > -2f){
										steerState = STEER_RIGHT;
										if(objectTransform.position.x < 2f && objectTransform.position.x > -2f)
											xToReach = -2f;
										else if(objectTransform.position.x > 2f)
											xToReach = 2f;
									}else{
										steerState = STEER_LEFT;
										if(objectTransform.position.x < 2f && objectTransform.position.x > -2f)
											xToReach = 2f;
										else if(objectTransform.position.x < -2f)
											xToReach = -2f;
									}
								}else if(randomDir == 1){
									if(objectTransform.position.x < 2f){
										steerState = STEER_LEFT;
										if(objectTransform.position.x < 2f && objectTransform.position.x > -2f)
											xToReach = 2f;
										else if(objectTransform.position.x < -2f)
											xToReach = -2f;
									}else{
										steerState = STEER_RIGHT;
										if(objectTransform.position.x < 2f && objectTransform.position.x > -2f)
											xToReach = -2f;
										else if(objectTransform.position.x > 2f)
											xToReach = 2f;
									}
								}
							}//wend rand
						}//wend steer
				}//wend esc
			}else if(type == TYPE_COP){
				//pulisce
				for(i = 0; i < boundingUp.aheadVehicleList.length; i++){
					// The cop drops null or inactive vehicles from all three sensor lists each
					// frame, decrementing i after each removal so no entry is skipped.
					enemyScript = (EnemyHandler)boundingUp.aheadVehicleList[i];
					if(enemyScript == null || !enemyScript.gameObject.activeSelf){
						boundingUp.aheadVehicleList.RemoveAt(i);
						i--;//progressivo
					}
				}
				for(i = 0; i < boundingRight.onTheRightVehicleList.length; i++){
					enemyScript = (EnemyHandler)boundingRight.onTheRightVehicleList[i];
					if(enemyScript == null || !enemyScript.gameObject.activeSelf){
						boundingRight.onTheRightVehicleList.RemoveAt(i);
						i--;//progressivo
					}
				}
				for(i = 0; i < boundingLeft.onTheLeftVehicleList.length; i++){
					enemyScript = (EnemyHandler)boundingLeft.onTheLeftVehicleList[i];
					if(enemyScript == null || !enemyScript.gameObject.activeSelf){
						boundingLeft.onTheLeftVehicleList.RemoveAt(i);
						i--;//progressivo
					}
				}
							
				//current state
				if(lightState == LIGHT_RED){
					// Red and blue take turns every LIGHT_TTL seconds; each swap resets the timer
					// and switches both objects.
					if(!lightRedGO.activeSelf){
						lightRedGO.SetActive(true);
					}
					
					lightTimer += deltaTime;
					if(lightTimer >= LIGHT_TTL){
						lightTimer = 0;
						lightRedGO.SetActive(false);
						lightBlueGO.SetActive(true);
						lightState = LIGHT_BLUE;
					}
				}else if(lightState == LIGHT_BLUE){
					lightTimer += deltaTime;
					if(lightTimer >= LIGHT_TTL){
						lightTimer = 0;
						lightBlueGO.SetActive(false);
						lightRedGO.SetActive(true);
						lightState = LIGHT_RED;
					}
				}
				
				if(speedState == WAIT_PLAYER){
					if(Mathf.Abs(objectTransform.position.z - cameraTransform.position.z) <= Z_DIST_FROM_CAMERA)
						speedState = INCREASE_SPEED;
				}else if(speedState == INCREASE_SPEED && subState != ESCAPE){
					// Once ESCAPE is set the wait timer stops, and the cop keeps ESCAPE until
					// reinitialised.
					if(waitTimer < waitTTL)
						waitTimer += deltaTime;
					else
						subState = ESCAPE;
				}
				
				//reset behaviours
				if(PlayerHandler.enableAvoidCop){
					// The player's request is consumed by clearing it, so a single request
					// switches the cop into ESCAPE once; any cause of death does the same every
					// frame.
					subState = ESCAPE;
					PlayerHandler.enableAvoidCop = false;
				}
				if(PlayerHandler.causeOfDeath != PlayerHandler.NONE)
					subState = ESCAPE;
					
				//ok
				if(speedState == WAIT_PLAYER){
					acceleration = Z_MIN_ACC;
							
				}else if(speedState == INCREASE_SPEED && subState != ESCAPE){
					// Outside ALIGN_WITH_PLAYER the cop follows the z gap to the player: beyond 10
					// units it slows down when the player has the larger z and speeds up toward
					// reachSpeed1 when the cop does.
					if(speedSubState != ALIGN_WITH_PLAYER){
						//dist chasing
						if(Mathf.Abs(PlayerHandler.objectTransform.position.z - objectTransform.position.z) > MAX_Z_DIST_PLAYER_COOP){
							//player is in front of cop
							if(PlayerHandler.objectTransform.position.z > objectTransform.position.z)
								//acc base
								acceleration = Mathf.Clamp(acceleration - deltaTime * 2f, Z_MIN_ACC, Z_MID_ACC);
										
							else{
								//cop is in front of player
								acceleration = Mathf.Clamp(acceleration + deltaTime * 4f, Z_MIN_ACC, reachSpeed1);
								
								// Marks that the cop was sped up from the larger-z side, which is
								// what later lets it enter ALIGN_WITH_PLAYER.
								speedSubState = INCREASE_SPEED;
							}	
						}else{
							//dist in zone: avoid evasion
							//conc acc
							
							//se cop lento ok		
							//se cop veloce slow down	
								if(objectTransform.position.z > PlayerHandler.objectTransform.position.z){
									// Within 10 units and on the larger-z side the cop creeps up
									// 0.2 per second, capped by the player's factor plus 0.1 or
									// reachSpeed2, whichever is lower.
									acceleration = Mathf.Clamp(acceleration + deltaTime * 0.2f, Z_MIN_ACC, Mathf.Min(PlayerHandler.zAccelerationFactor + 0.1f, reachSpeed2));		
								}
								else if(objectTransform.position.z <= PlayerHandler.objectTransform.position.z){
									//fix evasion
									if(speedSubState == INCREASE_SPEED && objectTransform.position.z <= PlayerHandler.objectTransform.position.z + 0.1f){
										//reset
										speedSubState = ALIGN_WITH_PLAYER;
									}
								}
						
						}
					
					}else{
						//cop is in front of player (not new object)
						//allow a number of seconds in this way
						playerAlignmentTimer += deltaTime;
						// While aligned, the cop copies the player's acceleration within Z_MIN_ACC
						// and reachSpeed2, and returns to INCREASE_SPEED after 1.5 s if more than
						// 0.1 ahead in z, else after 5 s.
						float waitAlign;
						
						if(objectTransform.position.z > PlayerHandler.objectTransform.position.z + 0.1f){
							waitAlign = ALIGNMENT_TTL_MIN;
						}else{
							waitAlign = ALIGNMENT_TTL;
						}
						
						if(playerAlignmentTimer >= waitAlign){
							playerAlignmentTimer = 0;
							speedSubState = INCREASE_SPEED;
						}
						//prec base
						acceleration = Mathf.Clamp(PlayerHandler.zAccelerationFactor, Z_MIN_ACC, reachSpeed2);
					
					}
				}
				
				// Same EVADE trigger as the rival, but the lane change from x -2 or +2 goes toward
				// the player's side: right when the player has the smaller x, left otherwise, and
				// only if that side is free.
				if(subState == NONE){
					if(boundingUp.aheadVehicleList.length > 0)
						//if if not coop assoluta
						if(!Mathf.Approximately(objectTransform.position.x, -2f) && !Mathf.Approximately(objectTransform.position.x, 2f))
							subState = EVADE;
						
					if(boundingUp.aheadVehicleList.length == 0)
						//if if coop assoluta
						if(Mathf.Approximately(objectTransform.position.x, -2f) || Mathf.Approximately(objectTransform.position.x, 2f))
							if(steerState == NONE && speedState == INCREASE_SPEED)
								if(PlayerHandler.objectTransform.position.x < objectTransform.position.x){
									if(boundingRight.onTheRightVehicleList.length == 0){
										//attack forward if has rights
										steerState = STEER_RIGHT;
										if(Mathf.Approximately(objectTransform.position.x, -2f))
											xToReach = -4f;
										else if(Mathf.Approximately(objectTransform.position.x, 2f))
											xToReach = 0f;
									}
								}else{
									//on check boundingLeft
									if(boundingLeft.onTheLeftVehicleList.length == 0){
										//attack forward if has lefts
										steerState = STEER_LEFT;
										if(Mathf.Approximately(objectTransform.position.x, -2f))
											xToReach = 0f;
										else if(Mathf.Approximately(objectTransform.position.x, 2f))
											xToReach = 4f;
									}
								}
					
				}else if(subState == EVADE){
					//robust
					for(i = 0; i < boundingUp.aheadVehicleList.length; i++){
						// Same slowest-vehicle search as the rival's EVADE, which lowers
						// xSpeedToReach.
						enemyScript = (EnemyHandler)boundingUp.aheadVehicleList[i];
						if(enemyScript.currentSpeed < currentSpeed && enemyScript.currentSpeed < xSpeedToReach)
							xSpeedToReach = enemyScript.currentSpeed;
					}
					
					// The cop evades toward the player's side when its own x allows it, otherwise
					// toward the other side, without checking the side sensors.
					if(steerState == NONE && speedState == INCREASE_SPEED){
						//allow eva
						if(PlayerHandler.objectTransform.position.x < objectTransform.position.x){
							if(objectTransform.position.x > -2f){
								steerState = STEER_RIGHT;
								if(objectTransform.position.x < 2f && objectTransform.position.x > -2f)
									xToReach = -2f;
								else if(objectTransform.position.x > 2f)
									xToReach = 2f;
							}else if(objectTransform.position.x < 2f){
								steerState = STEER_LEFT;
								if(objectTransform.position.x < 2f && objectTransform.position.x > -2f)
									xToReach = 2f;
								else if(objectTransform.position.x < -2f)
									xToReach = -2f;
							}
						}else{//x <= playerPos --> steerState = STEER_LEFT
							if(objectTransform.position.x < 2f){
								steerState = STEER_LEFT;
								if(objectTransform.position.x < 2f && objectTransform.position.x > -2f)
									xToReach = 2f;
								else if(objectTransform.position.x < -2f)
									xToReach = -2f;
							}
							else if(objectTransform.position.x > -2f){
								steerState = STEER_RIGHT;
								if(objectTransform.position.x < 2f && objectTransform.position.x > -2f)
									xToReach = -2f;
								else if(objectTransform.position.x > 2f)
									xToReach = 2f;
							}
						}
					
					}//wend steerState
				}else if(subState == ESCAPE){
					//probl confl fixed
					acceleration = Mathf.Clamp(acceleration - deltaTime * 0.5f, Z_MIN_ACC, Z_MID_ACC - 0.3f);
					
					//if if not coop assoluta
					if(!Mathf.Approximately(objectTransform.position.x, +2f))
						//if if not coop assoluta
						if(!Mathf.Approximately(objectTransform.position.x, +2f))
						if(steerState == NONE){
							//allow eva
							if(boundingRight.onTheRightVehicleList.length == 0 && objectTransform.position.x > -2f){
								// In ESCAPE the cop slows by 0.5 per second down to at most 1.0
								// (Z_MID_ACC - 0.3) while changing lanes by the same rules as the
								// rival's escape.
								steerState = STEER_RIGHT;
								if(objectTransform.position.x < 2f && objectTransform.position.x > -2f)
									xToReach = -2f;
								else if(objectTransform.position.x > 2f)
									xToReach = 2f;
								
							}else if(boundingLeft.onTheLeftVehicleList.length == 0 && objectTransform.position.x < 2f){
								steerState = STEER_LEFT;
								if(objectTransform.position.x < 2f && objectTransform.position.x > -2f)
									xToReach = 2f;
								else if(objectTransform.position.x < -2f)
									xToReach = -2f;
								
							}else{
								var randomDir = Random.Range(0,2);
								if(randomDir == 0){
									if(objectTransform.position.x > -2f){
										steerState = STEER_RIGHT;
										if(objectTransform.position.x < 2f && objectTransform.position.x > -2f)
											xToReach = -2f;
										else if(objectTransform.position.x > 2f)
											xToReach = 2f;
									}else{
										steerState = STEER_LEFT;
										if(objectTransform.position.x < 2f && objectTransform.position.x > -2f)
											xToReach = 2f;
										else if(objectTransform.position.x < -2f)
											xToReach = -2f;
									}
								}else if(randomDir == 1){
									if(objectTransform.position.x < 2f){
										steerState = STEER_LEFT;
										if(objectTransform.position.x < 2f && objectTransform.position.x > -2f)
											xToReach = 2f;
										else if(objectTransform.position.x < -2f)
											xToReach = -2f;
									}else{
										steerState = STEER_RIGHT;
										if(objectTransform.position.x < 2f && objectTransform.position.x > -2f)
											xToReach = -2f;
										else if(objectTransform.position.x > 2f)
											xToReach = 2f;
									}
								}
							}//wend rand
						}//wend steer
					
				}//wend esc
				
				// Only a cop ahead of the camera is freed here; being far behind the camera does
				// not free it in this method.
				if(Mathf.Abs(cameraTransform.position.z - objectTransform.position.z) > MAX_Z_DIST_CAMERA_COOP)
					if(objectTransform.position.z > cameraTransform.position.z)
						FreeElement();
			
			}//wend TYPE RIVAL IF ELSE COP
			
			//set speed calc
			
			currentSpeed = Z_SPEED * acceleration;
			
			// Wheel spin in degrees follows ground speed: currentSpeed * 30 * deltaTime.
			float translateValue = currentSpeed * 30f * deltaTime;
			frontWheel.Rotate(translateValue, 0, 0);
			rearWheel.Rotate(translateValue, 0, 0);
			
			// Forward motion is toward negative z.
			Vector3 pos = objectTransform.position;
			pos.z = objectTransform.position.z - currentSpeed * deltaTime;
			objectTransform.position = pos;
			
			float speedMod;
			// Sideways rate is X_SPEED * speedMod per second; for example a speedMod of 50 gives 4
			// units per second, so a 2-unit lane change takes 0.5 s.
			speedMod = Mathf.Clamp(currentSpeed - xSpeedToReach, MIN_X_SPEED, MAX_Z_SPEED);
			
			// Left raises x; on reaching xToReach the bike snaps to it, enters STEER_END, returns
			// to NONE unless escaping, and xSpeedToReach resets.
			if(steerState == STEER_LEFT){
				var xPos = objectTransform.position.x + X_SPEED * speedMod * deltaTime;	//calcolo spostamento da new target
				pos = objectTransform.position;
				pos.x = xPos;
				objectTransform.position = pos;
				
				if(objectTransform.position.x >= xToReach){
					xPos = xToReach;		//spos. gia compiuti
					pos = objectTransform.position;
					pos.x = xPos;
					objectTransform.position = pos;
					steerState = STEER_END;
					
					if(subState != ESCAPE)
						subState = NONE;
					
					xSpeedToReach = MIN_X_SPEED;
				}
				
				//SET Y ROT
				if(Mathf.Abs(objectTransform.position.x - xToReach) > 1)
					yRotAcc = Mathf.Clamp(yRotAcc + 2.5f * deltaTime, 0f, 1f);
				else
					yRotAcc = Mathf.Clamp(yRotAcc - 2.5f * deltaTime, 0f, 1f);
				
				// Tilt grows 2.5 per second while more than 1 unit from the target, so full tilt
				// takes 0.4 s; at yRotAcc 1 a left steer gives yaw 170 and roll 22.
				rotVec.x = 0;
				rotVec.y = 180 - MAX_Y_ROT * yRotAcc;
				rotVec.z = MAX_Z_ROT * yRotAcc;
				objectTransform.localEulerAngles = rotVec;
			}else if(steerState == STEER_RIGHT){
				// Mirror of the left case: x falls, yaw rises above 180 and roll goes negative.
				float xPos = objectTransform.position.x - X_SPEED * speedMod * deltaTime;
				pos = objectTransform.position;
				pos.x = xPos;
				objectTransform.position = pos;
				
				if(objectTransform.position.x <= xToReach){
					xPos = xToReach;
					pos = objectTransform.position;
					pos.x = xPos;
					objectTransform.position = pos;
					
					steerState = STEER_END;
					
					if(subState != ESCAPE)
						subState = NONE;
					
					xSpeedToReach = MIN_X_SPEED;
				}
				
				//SET Y ROT
				if(Mathf.Abs(objectTransform.position.x - xToReach) > 1)
					yRotAcc = Mathf.Clamp(yRotAcc + 2.5f * deltaTime, 0f, 1f);
				else
					yRotAcc = Mathf.Clamp(yRotAcc - 2.5f * deltaTime, 0f, 1f);
				
				rotVec.x = 0;
				rotVec.y = 180 + MAX_Y_ROT * yRotAcc;
				rotVec.z = -MAX_Z_ROT * yRotAcc;
				objectTransform.localEulerAngles = rotVec;
			}else if(steerState == STEER_END){
				//single issue:
				yRotAcc = Mathf.Clamp(yRotAcc - 2.5f * deltaTime, 0f, 1f);
				
				rotVec.x = 0;
				// Unwinds the tilt on the same side as the previous steer, read from the signs
				// kept in rotVec, and returns to NONE once yRotAcc reaches 0 so a new lane change
				// can start.
				rotVec.y = (rotVec.y > 180)? (180 + MAX_Y_ROT * yRotAcc): ((rotVec.y < 180)? 180 - MAX_Y_ROT * yRotAcc: 180);
				rotVec.z = Mathf.Sign(rotVec.z) * MAX_Z_ROT * yRotAcc;
				objectTransform.localEulerAngles = rotVec;
				
				//END SET Y ROT
				if(yRotAcc <= 0)
					steerState = NONE;
			}
			
			if(type == TYPE_COP){
				// When copVisibility is false and the cop has started chasing, the lights are
				// placed 2 units past the player in z at double scale; otherwise they follow the
				// cop's z at scale 1.
				if(!copVisibility && speedState != WAIT_PLAYER){
					//set lights front player
					float zPos = PlayerHandler.objectTransform.position.z + 2f;
					Vector3 lightPos = lightsTransform.position;
					lightPos.z = zPos;
					lightsTransform.position = lightPos;
					if(lightsTransform.localScale.x != 2f){
						var targetScale = 2f;
						//zscale
						Vector3 lightScale = lightsTransform.localScale;
						lightScale.z = targetScale;
						lightsTransform.localScale = lightScale;
						//yscale
						lightScale = lightsTransform.localScale;
						lightScale.y = targetScale;
						lightsTransform.localScale = lightScale;
						//xscale
						lightScale = lightsTransform.localScale;
						lightScale.x = targetScale;
						lightsTransform.localScale = lightScale;
					}
				}else{
					//set lights cop
					float zPos = objectTransform.position.z;
					Vector3 lightPos = lightsTransform.position;
					lightPos.z = zPos;
					lightsTransform.position = lightPos;
					if(lightsTransform.localScale.x != 1f){
						var targetScale = 1f;
						//zscale
						Vector3 lightScale = lightsTransform.localScale;
						lightScale.z = targetScale;
						lightsTransform.localScale = lightScale;
						//yscale
						lightScale = lightsTransform.localScale;
						lightScale.y = targetScale;
						lightsTransform.localScale = lightScale;
						//xscale
						lightScale = lightsTransform.localScale;
						lightScale.x = targetScale;
						lightsTransform.localScale = lightScale;
					}
				}
			}
			
			//animation
			float targetNormalizedTime = 0;
			// Roll maps linearly to the Steer clip: roll 22 gives time 0, roll 11 gives 0.25, roll
			// -22 gives 1, and zero roll snaps to the straight pose 0.5.
			if(rotVec.z > 0){
				targetNormalizedTime = 0.5f - Mathf.Clamp(rotVec.z * 0.5f / MAX_Z_ROT, 0, 0.5f);
				animation["Steer"].normalizedTime = targetNormalizedTime;
				animation.CrossFade("Steer", 0.2f);
			}else if(rotVec.z < 0){
				targetNormalizedTime = 0.5f + Mathf.Clamp(-rotVec.z * 0.5f / MAX_Z_ROT, 0, 0.5f);
				animation["Steer"].normalizedTime = targetNormalizedTime;
				animation.CrossFade("Steer", 0.2f);
			}else{
				animation["Steer"].normalizedTime = 0.5f;
				animation.CrossFade("Steer", 0);
			}
			
		}else if(state == DEAD){
			// In DEAD the chassis keeps spinning; on the first DEAD frame physics is enabled and
			// the ragdoll set by OnTriggerEnter gets an upward impulse of 100.
			chassisRigidbody.AddTorque(0, -500 * deltaTime, -1000 * deltaTime);
		
			if(!chassisCollider.enabled){
				chassisCollider.enabled = true;
				chassisRigidbody.useGravity = true;
				chassisRigidbody.isKinematic = false;
				ragdollRigidbody.AddForce(Vector3.up * 100, ForceMode.Impulse);
			}
			
			// The bike coasts to a stop: acceleration falls 0.4 per second, so from 1.3 it reaches
			// 0 after 3.25 s.
			acceleration = Mathf.Clamp(acceleration - 0.4f * deltaTime, 0, Z_MID_ACC);
			currentSpeed = Z_SPEED * acceleration;
			
			float translateValue = currentSpeed * 30f * deltaTime;
			frontWheel.Rotate(translateValue, 0, 0);
			rearWheel.Rotate(translateValue, 0, 0);
			
			Vector3 pos = objectTransform.position;
			pos.z = objectTransform.position.z - currentSpeed * deltaTime;
			objectTransform.position = pos;
			
		}//wend state
	}
	
	public void OnDestroy()
	{
		UnloadInGameAssets();
	}
	
	/// <summary>
	/// Reacts only while LIVE and only to objects on the player layer.
	/// </summary>
	public void OnTriggerEnter(Collider other)
	{
		if(state == LIVE){
			int layerGO = other.gameObject.layer;
			if(layerGO == StageHandler.PLAYER){
				if(type == TYPE_RIVAL){
					// The ragdoll takes the bike's pose and parent, while the rider and shadow are
					// hidden, so the rider appears to fly off.
					Transform ragdollObject = (Transform)Instantiate(ragdollPrefab, objectTransform.position, objectTransform.rotation);
					ragdollObject.parent = objectTransform.parent;
					ragdollRigidbody = ragdollObject.rigidbody;
					
					bikerTransform.gameObject.SetActive(false);
					bikeShadowGO.SetActive(false);
					
					state = DEAD;
					// Disabling the collider keeps later trigger contacts from scoring the same
					// rival twice.
					collider.enabled = false;
					
					ScoreHandler.ComputeScore(ENEMY_SCORE, false, Vector3.zero);
						
					ScoreHandler.enemiesKickedCount++;
					ScoreHandler.kickedComboCount++;
					
					// Random.Range(0, 101) returns 0 to 100; with a combo of 2 and level 1 the
					// limit is 22, so 23 of 101 values pass, and a success resets the combo and
					// asks for the invincibility button.
					if(!PlayerHandler.enableInvincibility
					&& Random.Range(0,101) <= ScoreHandler.kickedComboCount * (10 + LoopHandler.invincibilityDurationLevel)){
						ScoreHandler.kickedComboCount = 0;
						LoopHandler.needInvincibilityButton = true;
					}
					
					LoopHandler.needKickScoreText = true;
					AudioManager.PlaySoundFX(AudioManager.RIVAL_KICKED);
				}else if(type == TYPE_COP){
					// A cop touched by the player only plays the radio sound and keeps its state.
					AudioManager.PlaySoundFX(AudioManager.COP_RADIO);
				}
			}
		}
	}
}
