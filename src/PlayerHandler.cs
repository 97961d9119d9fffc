/*
 * Drives the player's motorcycle each frame through a BORN, LIVE and DEAD state machine. While
 * LIVE, holding the mouse button or touching the screen raises an acceleration factor that sets
 * forward speed, and the horizontal axis or the calibrated accelerometer shifts and tilts the
 * bike; the camera moves along z by the same step. A rolling average of sampled speeds can raise
 * the shared needCop flag. Leaving the lateral limits, staying under a warning too long, or a
 * trigger contact on certain layers switches the state to DEAD, where effects fade, the camera
 * slows to a stop, and then either LoopHandler.needGameOverState is set or, with enableLifeUp, the
 * component only disables itself. Many fields are static so other classes can read and set speed,
 * power-up flags, cause of death and calibration.
 */
using UnityEngine;

[System.Serializable]
public class PlayerHandler : MonoBehaviour {
	
	// Player states
	public static int BORN = 0;
	/// <summary>
	/// NONE means no state yet for state, and no death for causeOfDeath; Start sets BORN and the
	/// first unpaused Update turns it into LIVE.
	/// </summary>
	public static int NONE = -1,
					  LIVE = 1,
					  DEAD = 2;
	public int state = NONE; // State by default
	
	/// <summary>
	/// Z_SPEED is the base forward speed that zAccelerationFactor scales; crossing X_MIN_LIMIT or
	/// X_MAX_LIMIT on x kills the player.
	/// </summary>
	public static float Z_SPEED = 60.0f,
						X_SPEED = 40.0f,
						MAX_Y_ROT = 30.0f,
						MAX_Z_ROT = 30.0f,
						X_MAX_LIMIT = 6.0f,
						X_MIN_LIMIT = -6.0f;
	
	/// <summary>
	/// While alive the factor is clamped to Z_MIN_ACC..Z_MAX_ACC, so speed runs from 60*0.6 = 36 to
	/// 60*1.5 = 90 units per second.
	/// </summary>
	public static float Z_MIN_ACC = 0.6f,
						Z_MAX_ACC = 1.5f,
						Z_MIN_SPEED = Z_SPEED * Z_MIN_ACC, // 36km/h
						Z_MAX_SPEED = Z_SPEED * Z_MAX_ACC; // 90km/h
	
	// CONSTANTS
	public static float Z_THRESHOLD_SPEED = 45.0f,
						MIN_B_ARROW_SIZE = 20.0f,
						MAX_B_ARROW_SIZE = 60.0f,
						SPEED_SAMPLING_TTL = 0.5f,
						FX_BONUS_TTL = 1.0f,
						WARNING_TTL = 3.0f;
						
	// CONTACTS
	public static int COP 		  = 3,
					  BORDER_RIGHT = 4,
					  BORDER_LEFT  = 5,
					  VEHICLE      = 6;
					  
	/// <summary>
	/// zAccelerationFactor and cameraAcc are static and reset in Start; after death cameraAcc falls
	/// from 1 to 0 and scales how far the camera still drifts.
	/// </summary>
	public static float WAIT_GAMEOVER_TTL 	= 2.0f,
				 zAccelerationFactor = Z_MIN_ACC,
				 cameraAcc = 1.0f;
				 
	/// <summary>
	/// True while the accelerate input is held (or any input during invincibility); it drives the
	/// turbo effect and the smoke.
	/// </summary>
	bool  turbo;
	/// <summary>
	/// Timers in seconds; magnetTTL and invincibilityTTL keep their default of 5 unless a level
	/// switch below picks another value.
	/// </summary>
	float gameOverTimer,
		  magnetTimer,
		  magnetTTL = 5.0f,
		  invincibilityTimer = 0.0f,
		  invincibilityTTL = 5.0f,
		  fxBonusParticlesTimer = 0.0f;
	
	/// <summary>
	/// Set at birth and cleared by the first accelerate input, so the startup clip is stopped once
	/// and is never faded as a loop before that.
	/// </summary>
	bool motorcycleStartupAudioSfx = false;
	/// <summary>
	/// Counts seconds while a warning is shown; reaching WARNING_TTL kills the player, and it goes
	/// back to 0 as soon as no warning is shown.
	/// </summary>
	float warningTimer = 0.0f;
	
	// Speed sampling
	float samplingTimer = 0.0f;
	int samplingNumber = 0;
	/// <summary>
	/// Ring buffer of 20 samples taken every SPEED_SAMPLING_TTL seconds, so the average covers the
	/// last 10 seconds; Start fills it with Z_MAX_SPEED so a new run does not start with a low
	/// average.
	/// </summary>
	int[] samplesArray = new int [20];
	
	/// <summary>
	/// currentSpeed is recomputed as Z_SPEED * zAccelerationFactor each live frame; lastSpeed
	/// freezes it at the moment of death for the camera drift.
	/// </summary>
	[System.NonSerialized]
	public static float currentSpeed,
						lastSpeed,
						averageSpeed;
						
	// Others
	public static bool enableMagnet 		= false,
					   enableInvincibility	= false,
					   enableLifeUp			= false,
					   enableAvoidCop		= false,
					   needCop				= false;
	
	/// <summary>
	/// Holds COP, BORDER_LEFT, BORDER_RIGHT, VEHICLE or NONE; the DEAD branch picks how the bike
	/// keeps moving from it.
	/// </summary>
	public static int causeOfDeath = NONE;
	
	/// <summary>
	/// Calibrated accelerometer reading, set only on the non-desktop path.
	/// </summary>
	public Vector3 acc;
	Vector3 rotVec = Vector3.zero;
	
	/// <summary>
	/// Copies of material tint colors read in Start; their alpha is animated and written back each
	/// frame, so these fields carry the fade between frames.
	/// </summary>
	Color colorTurbo,
		  colorInvincibility,
		  colorMagnet;

	/// <summary>
	/// Set to this transform in Start and shared statically.
	/// </summary>
	public static Transform objectTransform;
	Transform cameraTransform;
	
	public Renderer objectRenderer;
	public Transform frontWheel;
	public Transform rearWheel;
	public Transform fxTurboTransform;
	
	public GameObject bikeShadowGO;
	public Transform bikerTransform;
	public Rigidbody chassisRigidbody;	
	public BoxCollider chassisCollider;
	
	/// <summary>
	/// Spawned on border, warning and vehicle deaths; the spawned instance is destroyed in
	/// OnDestroy.
	/// </summary>
	public Transform ragdollPrefab;
	Transform ragdollTransform;
					 
	// Retro ring
	public GameObject magnetGO1,
					  magnetGO2,
					  invincibilityGO,
					  fxBonusParticlesGO;
	
	// Smoke
	public ParticleSystem playerSmokeLeft,
						  playerSmokeRight;
						  
	public AudioClip motorcycleTurboAClip;
	
	/// <summary>
	/// Identity until CalibrateAccelerometer runs; every mobile reading is rotated by it.
	/// </summary>
	public static Quaternion calibrationQuaternion = Quaternion.identity;

	/// <summary>
	/// Empty hook called at the end of Start; subclasses can override it.
	/// </summary>
	public virtual void  LoadInGameAssets (){
		
	}
	
	/// <summary>
	/// Empty hook called at the end of OnDestroy; subclasses can override it.
	/// </summary>
	public virtual void  UnloadInGameAssets (){

	}
	
	/// <summary>
	/// Resets every static flag and value for a new run, since statics survive the previous player;
	/// a recreated player starts invincible and clears StageHandler.playerRecreated so only that
	/// one spawn gets it.
	/// </summary>
	public virtual void  Start (){
		objectTransform = transform;
		objectRenderer = renderer;
		
		// Needs a scene object named Camera; GameObject.Find returns null otherwise and the
		// transform access throws.
		cameraTransform = GameObject.Find("Camera").transform;
		
		// Kicks play at three times normal speed.
		animation["Left_Kick"].speed = 3;
		animation["Right_Kick"].speed = 3;
		
		// Steer is parked at its midpoint, 0.5 meaning upright, and is later driven by setting its
		// normalized time instead of being played through.
		animation["Steer"].normalizedTime = 0.5f;
		animation.CrossFade("Steer", 0.0f);
		animation["Steer"].layer = 1;
		
		state = BORN;
		zAccelerationFactor = Z_MIN_ACC;
		cameraAcc =1.0f;
		
		currentSpeed = 0;
		lastSpeed = 0;
		causeOfDeath = NONE;
		
		enableMagnet = false;
		
		if (StageHandler.playerRecreated){
			enableInvincibility = true;
			StageHandler.playerRecreated = false;
		}
		else{
			enableInvincibility = false;
		}
		
		enableLifeUp = false;
		enableAvoidCop = false;
		needCop = false;
		
		// Samples start at the top speed, e.g. all 20 at 90, so needCop cannot trigger until real
		// slow samples pull the average down.
		for (int i=0; i<samplesArray.Length; i++){
			samplesArray[i] = (int)Z_MAX_SPEED;
		}
		averageSpeed = Z_MAX_SPEED;
		
		playerSmokeLeft.enableEmission = false;
		playerSmokeRight.enableEmission = false;
		
		// Moves the magnet ring to the player's parent so it does not inherit the bike's tilt;
		// Update copies the bike's x and z to it, and OnDestroy must destroy it because it is no
		// longer a child.
		magnetGO1.transform.parent = objectTransform.parent;
		
		// Reads the starting tints; every later alpha change writes these copies back with
		// SetColor.
		colorTurbo = fxTurboTransform.renderer.material.GetColor("_TintColor");
		colorInvincibility = invincibilityGO.renderer.material.GetColor("_TintColor");
		colorMagnet = magnetGO2.renderer.material.GetColor("_TintColor");
		
		LoadInGameAssets();
	}
	
	/// <summary>
	/// Removes objects that live outside this hierarchy, the ragdoll and the reparented magnet
	/// ring, before the subclass unload hook.
	/// </summary>
	public virtual void OnDestroy(){
		if (ragdollTransform != null)
			Destroy(ragdollTransform.gameObject);
		
		if (magnetGO1 != null)
			Destroy(magnetGO1);
		
		UnloadInGameAssets();
	}
	
	public virtual void  Update (){
		// While paused only the audio and the steer animation are halted; no timers, movement or
		// state change run.
		if (LoopHandler.gameInPause){
			if (this.audio != null && this.audio.clip != null && this.audio.isPlaying)
				this.audio.Pause();
			
			animation.Stop("Steer");
		}	
		else{ 
			float delta = Time.deltaTime;
			// Caps the step at 1/16 s, so one long frame cannot move the bike or advance timers by
			// more than 0.0625 s worth.
			if (delta > 0.0625f) delta = 0.0625f;
			
			// BORN lasts a single frame: it starts the startup sound and moves to LIVE.
			if (state == BORN){
				state = LIVE;
				motorcycleStartupAudioSfx = true;
				
				// The startup sound plays only when no clip is loaded and sound is enabled.
				if ( (this.audio != null) && (this.audio.clip == null) && (LoopHandler.enableSound != 0) ){
					this.audio.volume = 1;
					this.audio.clip = motorcycleTurboAClip;
					this.audio.Play();
				}
			}
			else if (state == LIVE){
				float steerValue = 0;
				
				if (LoopHandler.devicePlatform == LoopHandler.PLATFORM_DESKTOP){					
					// While invincible the bike always accelerates at 0.5 per second whatever the
					// input, reaching 1.5 from 0.6 in 1.8 s; input only sets turbo.
					if (enableInvincibility){
						zAccelerationFactor = Mathf.Clamp (zAccelerationFactor + 0.5f*delta, Z_MIN_ACC, Z_MAX_ACC);
						
						if ( Input.GetMouseButton(0) )
							turbo = true;
						else
							turbo = false;
					}
					else if (Input.GetMouseButton(0)){
						zAccelerationFactor = Mathf.Clamp (zAccelerationFactor + 0.5f*delta, Z_MIN_ACC, Z_MAX_ACC);
						
						turbo = true;
						
						// On the first press after birth the startup clip is stopped and unloaded,
						// so the check below reloads and plays it from the start.
						if ( (this.audio != null) && (motorcycleStartupAudioSfx) && (LoopHandler.enableSound != 0) ){
							motorcycleStartupAudioSfx = false;
							
							this.audio.Stop();
							this.audio.clip = null;
						}						
						
						// Starts the clip when none is loaded, or restarts it at full volume if it
						// was fading; a clip already at volume 1 keeps playing.
						if ( (this.audio != null) && ((this.audio.clip != motorcycleTurboAClip) || (this.audio.volume < 1)) ){
							if (LoopHandler.enableSound != 0){
								
								if (this.audio.clip == null){
									this.audio.volume = 1;
									this.audio.clip = motorcycleTurboAClip;
									this.audio.Play();
								}
								else if (this.audio.volume < 1){
									this.audio.volume = 1;
									
									this.audio.Stop();
									this.audio.Play();
								}
							}
						}
						
					}
					else{
						// Releasing the input slows the factor at 0.5 per second down to
						// Z_MIN_ACC.
						zAccelerationFactor = Mathf.Clamp (zAccelerationFactor - 0.5f*delta, Z_MIN_ACC, Z_MAX_ACC);
						
						turbo = false;
						
						// Looping
						if ( (this.audio != null) && (this.audio.clip == motorcycleTurboAClip) && (!motorcycleStartupAudioSfx) && (LoopHandler.enableSound != 0) ){
							// Fades the loop at 0.75 per second, silent after about 1.33 s from
							// volume 1, then unloads it and resets the volume so the next press
							// restarts it.
							this.audio.volume = this.audio.volume - 0.75f*delta;
							
							if (this.audio.volume <= 0){
								this.audio.volume = 1;
								
								this.audio.clip = null;
								this.audio.Stop();
							}
						}
					}
					
					
					// Current speed
					currentSpeed = Z_SPEED*zAccelerationFactor;
					
					// Car movement -> X
					Vector3 desktopPosition = objectTransform.position;
					// Positive axis moves toward negative x; the step scales with speed and with
					// delta twice, e.g. axis 1, speed 36 and delta 0.02 give 40*36*0.0004 = 0.576
					// units.
					desktopPosition.x = desktopPosition.x + (-Input.GetAxis("Horizontal")*X_SPEED*currentSpeed*delta*delta);
					objectTransform.position = desktopPosition;
					
					// Rot car
					rotVec.x = 0;
					// Yaw is 180 plus up to 30 degrees with the axis, roll up to 30 degrees
					// against it, and x stays 0.
					rotVec.y = 180.0f + (MAX_Y_ROT*Input.GetAxis("Horizontal"));
					rotVec.z = MAX_Z_ROT*(-Input.GetAxis("Horizontal"));
					
					objectTransform.localEulerAngles = rotVec;
					
					// Animation steer
					if (rotVec.z > 0){
						// Maps roll to Steer time: positive roll heads toward 0, negative toward
						// 1; full roll of 30 gives 30*0.5/30 = 0.5, so time 0 or 1.
						steerValue = 0.5f - Mathf.Clamp(rotVec.z*0.5f/MAX_Z_ROT, 0, 0.5f);
						animation["Steer"].normalizedTime = steerValue;
						animation.CrossFade("Steer", 2.0f);
					}
					else if (rotVec.z < 0){
						steerValue = 0.5f + Mathf.Clamp(-rotVec.z*0.5f/MAX_Z_ROT, 0, 0.5f);
						animation["Steer"].normalizedTime = steerValue;
						animation.CrossFade("Steer", 2.0f);
					}
					else if (animation.isPlaying)
						animation.Stop("Steer");
				}
				else{
					// Same acceleration, turbo and audio rules as the desktop branch, with any
					// touch standing in for the mouse button.
					if (enableInvincibility){
						zAccelerationFactor = Mathf.Clamp (zAccelerationFactor + 0.5f*delta, Z_MIN_ACC, Z_MAX_ACC);
						
						if (Input.touchCount>0)
							turbo = true;
						else
							turbo = false;
					}
					else if (Input.touchCount>0){
						zAccelerationFactor = Mathf.Clamp (zAccelerationFactor + 0.5f*delta, Z_MIN_ACC, Z_MAX_ACC);
						
						turbo = true;
						
						if ( (this.audio != null) && (motorcycleStartupAudioSfx) && (LoopHandler.enableSound != 0) ){
							motorcycleStartupAudioSfx = false;
							
							this.audio.Stop();
							this.audio.clip = null;
						}
						
						if ( (this.audio != null) && ((this.audio.clip != motorcycleTurboAClip) || (this.audio.volume < 1)) ){
							if (LoopHandler.enableSound != 0){
								
								if (this.audio.clip == null){
									this.audio.volume = 1;
									this.audio.clip = motorcycleTurboAClip;
									this.audio.Play();
								}
								else if (this.audio.volume < 1){
									this.audio.volume = 1;
									
									this.audio.Stop();
									this.audio.Play();
								}
							}
						}
					}
					else{
						zAccelerationFactor = Mathf.Clamp (zAccelerationFactor - 0.5f*delta, Z_MIN_ACC, Z_MAX_ACC);
						
						turbo = false;
						
						// Looping
						if ( (this.audio != null) && (this.audio.clip == motorcycleTurboAClip) && (!motorcycleStartupAudioSfx) && (LoopHandler.enableSound != 0) ){
							this.audio.volume = this.audio.volume - 0.75f*delta;
							
							if (this.audio.volume <= 0){
								this.audio.volume = 1;
								
								this.audio.clip = null;
								this.audio.Stop();
							}
						}
					}
					
					// Current speed
					currentSpeed = Z_SPEED*zAccelerationFactor;
					
					// Fixing accelerometer
					acc = FixAcceleration(Input.acceleration);
					
					// Car movement -> X
					Vector3 mobilePosition = objectTransform.position;
					// Same lateral step as desktop, with calibrated acc.x in place of the axis.
					mobilePosition.x = mobilePosition.x + (-acc.x*X_SPEED*currentSpeed*delta*delta);
					objectTransform.position = mobilePosition;
					
					// Rot car
					rotVec.x = 0;
					rotVec.y = 180.0f + (MAX_Y_ROT*acc.x);
					// Roll uses twice the tilt, so acc.x of 0.5 already gives 30 degrees.
					rotVec.z = MAX_Z_ROT*(-acc.x*2);; // Turning left & Turning right
					
					objectTransform.localEulerAngles = rotVec;
					
					if (rotVec.z > 0){
						// Uses 0.7 instead of 0.5, so the steer time reaches its end at about
						// 0.5*30/0.7 = 21.4 degrees of roll.
						steerValue = 0.5f - Mathf.Clamp(rotVec.z*0.7f/MAX_Z_ROT, 0, 0.5f);
						animation["Steer"].normalizedTime = steerValue;
						animation.CrossFade("Steer", 2.0f);
					}
					else if (rotVec.z < 0){
						steerValue = 0.5f + Mathf.Clamp(-rotVec.z*0.7f/MAX_Z_ROT, 0, 0.5f);
						animation["Steer"].normalizedTime = steerValue;
						animation.CrossFade("Steer", 2.0f);
					}
					else if (animation.isPlaying)
						animation.Stop("Steer");
				}
				
				// Every 0.5 s stores the truncated speed in the next slot and averages all 20;
				// e.g. 10 slots at 36 and 10 at 90 give 63, and samplingNumber wraps to 0 after
				// slot 19.
				samplingTimer = samplingTimer + delta;
				if (samplingTimer >= SPEED_SAMPLING_TTL){
					samplesArray[samplingNumber] = (int)currentSpeed;
					samplingNumber++;
					
					float meanValue = 0;
					for (int i = 0; i<samplesArray.Length; i++){
						meanValue = meanValue + samplesArray[i];
					}
					averageSpeed = meanValue/samplesArray.Length;
					
					samplingTimer = 0;
					if (samplingNumber == samplesArray.Length)
						samplingNumber = 0;
				}
				
				// Raises needCop when the average is 45 or below, no cop biker is current and
				// traffic mode is off; Start is the only place here that clears it.
				if ( (averageSpeed <= Z_THRESHOLD_SPEED) && (ElementsGenerator.currentBiker != ElementsGenerator.BIKER_COP) && (!StageHandler.trafficMode))
					needCop = true;
				
				// X limits screen
				if ( (objectTransform.position.x > X_MAX_LIMIT) || (objectTransform.position.x < X_MIN_LIMIT) ){
					// Instantiate Ragdoll
					ragdollTransform = (Transform)Instantiate(ragdollPrefab, objectTransform.position, objectTransform.rotation);
					// The ragdoll shares the player's parent, is lifted 3 units and pushed upward
					// with a force of 5000.
					ragdollTransform.parent = objectTransform.parent;
					
					Vector3 ragdollPosition = ragdollTransform.position;
					ragdollPosition.y = ragdollPosition.y + 3.0f;
					ragdollTransform.position = ragdollPosition;
					ragdollTransform.rigidbody.AddForce(Vector3.up*5000);
					
					// Hides the rider so only the ragdoll shows.
					bikerTransform.gameObject.SetActive(false);
					
					state = DEAD;
					// Past X_MAX_LIMIT records BORDER_LEFT, otherwise BORDER_RIGHT; the DEAD
					// branch moves BORDER_LEFT toward smaller x and BORDER_RIGHT toward larger x.
					if (objectTransform.position.x > X_MAX_LIMIT)
						causeOfDeath = BORDER_LEFT;
					else
						causeOfDeath = BORDER_RIGHT;
					
					lastSpeed = currentSpeed;
					
					// Destroy is deferred to the end of the frame; removing the collider stops
					// further trigger contacts.
					Destroy(collider);
					bikeShadowGO.SetActive(false);
					
					AudioManager.PlaySoundFX(AudioManager.PLAYER_CRASH);
				}
				// Warnings
				else if (LoopHandler.needWarningLeftText || LoopHandler.needWarningRightText){
					// This branch runs only while inside the limits; a warning held for
					// WARNING_TTL seconds causes the same crash as crossing a border.
					warningTimer = warningTimer + delta;
					
					if (warningTimer >= WARNING_TTL){
						// Instantiate Ragdoll
						ragdollTransform = (Transform)Instantiate(ragdollPrefab, objectTransform.position, objectTransform.rotation);
						ragdollTransform.parent = objectTransform.parent;
						
						Vector3 ragdollPosition = ragdollTransform.position;
						ragdollPosition.y = ragdollPosition.y + 3.0f;
						ragdollTransform.position = ragdollPosition;
						ragdollTransform.rigidbody.AddForce(Vector3.up*5000);
						
						bikerTransform.gameObject.SetActive(false);
						
						state = DEAD;
						// The left warning records BORDER_LEFT, the right one BORDER_RIGHT.
						if (LoopHandler.needWarningLeftText)
							causeOfDeath = BORDER_LEFT;
						else
							causeOfDeath = BORDER_RIGHT;
						
						lastSpeed = currentSpeed;
						
						Destroy(collider);
						bikeShadowGO.SetActive(false);
						
						AudioManager.PlaySoundFX(AudioManager.PLAYER_CRASH);
					}
				}
				else
					warningTimer = 0;
					
				
				Transform magnetTransform = magnetGO1.transform;
				// Magnet
				if (enableMagnet){
					// The TTL is chosen only on the frame the ring turns on: levels 1 to 6 give 6
					// to 16 s in steps of 2, and any other level keeps the previous magnetTTL.
					if (!magnetGO1.activeSelf){
						magnetGO1.SetActive(true);
						
						// TTL depending of the level
						switch (LoopHandler.magnetDurationLevel){
							case 1:
								magnetTTL = 6.0f;
								break;
							case 2:
								magnetTTL = 8.0f;
								break;
							case 3:
								magnetTTL = 10.0f;
								break;
							case 4:
								magnetTTL = 12.0f;
								break;
							case 5:
								magnetTTL = 14.0f;
								break;
							case 6:
								magnetTTL = 16.0f;
								break;
							default:
								break;
						}
					}
					
					// Spins the ring at 400 degrees per second, while PingPong swings its scale
					// between 200 and 500 and its alpha between 0.1 and 0.4.
					magnetTransform.Rotate(0, 0, 400*delta);
					float scaleVal = 200.0f + Mathf.PingPong(Time.time*600, 300);
					Vector3 magnetScale = magnetGO2.transform.localScale;
					magnetScale.z = scaleVal;
					magnetScale.y = scaleVal;
					magnetScale.x = scaleVal;
					magnetGO2.transform.localScale = magnetScale;
					
					colorMagnet.a = 0.1f + Mathf.PingPong(Time.time*1.5f, 0.3f);
					magnetGO2.renderer.material.SetColor("_TintColor", colorMagnet);
					
					// Timer
					magnetTimer = magnetTimer + delta;
					// Expiry clears the shared flag; the branch below then fades the ring instead
					// of hiding it at once.
					if (magnetTimer >= magnetTTL){
						magnetTimer = 0;
						enableMagnet = false;
					}
				}
				else if (magnetGO1.activeSelf){
					// After expiry the ring keeps spinning while alpha drops 0.6 per second, then
					// it is deactivated.
					magnetTransform.Rotate(0, 0, 400*delta);
					
					colorMagnet.a = colorMagnet.a - delta*0.6f;
					magnetGO2.renderer.material.SetColor("_TintColor", colorMagnet);
					if (colorMagnet.a <= 0){
						colorMagnet.a = 0;
						magnetGO1.SetActive(false);
					}
				}
				
				// Invincibility
				if (enableInvincibility){
					// Runs once per activation: plays the sound, picks the TTL (levels 1 to 6 give
					// 2 to 7 s, others keep the previous value) and turns smoke on.
					if (!invincibilityGO.activeSelf){
						AudioManager.PlaySoundFX(AudioManager.PLAYER_INVINCIBILITY);
						
						invincibilityGO.SetActive(true);
						
						// TTL depending of the level
						switch (LoopHandler.invincibilityDurationLevel){
							case 1:
								invincibilityTTL = 2.0f;
								break;
							case 2:
								invincibilityTTL = 3.0f;
								break;
							case 3:
								invincibilityTTL = 4.0f;
								break;
							case 4:
								invincibilityTTL = 5.0f;
								break;
							case 5:
								invincibilityTTL = 6.0f;
								break;
							case 6:
								invincibilityTTL = 7.0f;
								break;
							default:
								break;
						}
						
						if (!playerSmokeLeft.enableEmission){
							playerSmokeLeft.enableEmission = true;
							playerSmokeRight.enableEmission = true;
						}
					}
					
					// Alpha swings between 0.1 and 0.6; the texture scrolls 3 units per second,
					// wrapped back below 1.
					colorInvincibility.a = 0.1f + Mathf.PingPong(Time.time*2, 0.5f);
					invincibilityGO.renderer.material.SetColor("_TintColor", colorInvincibility);
					
					Vector2 invincibilityOffset = invincibilityGO.renderer.material.mainTextureOffset;
					invincibilityOffset.y = invincibilityOffset.y + delta*3;
					if (invincibilityOffset.y > 1)
						invincibilityOffset.y = invincibilityOffset.y - 1;
					invincibilityGO.renderer.material.mainTextureOffset = invincibilityOffset;
					
					invincibilityTimer = invincibilityTimer + delta;
					// Sets alpha to 0.6, the top of the swing, so the fade-out starts from full;
					// clearing the flag sends the next frame into that fade.
					if (invincibilityTimer >= invincibilityTTL){
						invincibilityTimer = 0;
						colorInvincibility.a = 0.6f;
						invincibilityGO.renderer.material.SetColor("_TintColor", colorInvincibility);
						
						enableInvincibility = false;
					}
				}
				// Disabling Invincibility
				else if (invincibilityGO.activeSelf){
					// Smoke stays on if turbo is still held.
					if ((!turbo)&&(playerSmokeLeft.enableEmission)){
						playerSmokeLeft.enableEmission = false;
						playerSmokeRight.enableEmission = false;
					}
					
					// From 0.6 at 0.4 per second the ring is gone after 1.5 s; hits stay ignored
					// until then, as OnTriggerEnter checks the ring's active state.
					colorInvincibility.a = colorInvincibility.a - delta*0.4f;
					invincibilityGO.renderer.material.SetColor("_TintColor", colorInvincibility);
					if (colorInvincibility.a <= 0){
						colorInvincibility.a = 0;
						invincibilityGO.SetActive(false);
					}
					
					Vector2 invincibilityOffset = invincibilityGO.renderer.material.mainTextureOffset;
					invincibilityOffset.y = invincibilityOffset.y + delta*3;
					if (invincibilityOffset.y > 1)
						invincibilityOffset.y = invincibilityOffset.y - 1;
					invincibilityGO.renderer.material.mainTextureOffset = invincibilityOffset;
				}
				
				// Rot wheels
				float rotValue = currentSpeed*30*delta;
				// Wheels turn 30 degrees per unit of distance travelled this frame.
				frontWheel.Rotate(rotValue, 0, 0);
				rearWheel.Rotate(rotValue, 0, 0);
				
				// Car movement -> Z
				Vector3 playerPosition = objectTransform.position;
				// Forward is negative z; the camera gets the same z step so its offset to the bike
				// stays fixed while alive.
				playerPosition.z = playerPosition.z - currentSpeed*delta;
				objectTransform.position = playerPosition;
				
				Vector3 cameraPosition = cameraTransform.position;
				cameraPosition.z = cameraPosition.z - currentSpeed*delta; // Copy Z position
				cameraTransform.position = cameraPosition;
				
				// Ring magnet -> Position
				if (magnetGO1.activeSelf){
					// The ring follows only x and z; its own y is kept.
					Vector3 magnetPosition = magnetTransform.position;
					magnetPosition.x = objectTransform.position.x;
					magnetPosition.z = objectTransform.position.z;
					magnetTransform.position = magnetPosition;
				}
				
				// Turbo Kit
				if ((turbo) && (!invincibilityGO.activeSelf)){
					// Turbo visuals show only when the invincibility ring is not visible, since
					// both use the smoke.
					if (!playerSmokeLeft.enableEmission){
						playerSmokeLeft.enableEmission = true;
						playerSmokeRight.enableEmission = true;
					}
					
					if (!fxTurboTransform.gameObject.activeSelf)
						fxTurboTransform.gameObject.SetActive(true);
						
					// Turbo alpha swings between 0.1 and 0.25.
					colorTurbo.a = 0.1f + Mathf.PingPong(Time.time*0.8f, 0.15f);
					fxTurboTransform.renderer.material.SetColor("_TintColor", colorTurbo);

					Vector2 turboOffset = fxTurboTransform.renderer.material.mainTextureOffset;
					turboOffset.y = turboOffset.y + delta*3;
					if (turboOffset.y > 1)
						turboOffset.y = turboOffset.y - 1;
					fxTurboTransform.renderer.material.mainTextureOffset = turboOffset;
				}
				else if (fxTurboTransform.gameObject.activeSelf){
					// Deactivate smoke (if exist)
					if ((!invincibilityGO.activeSelf)&&(playerSmokeLeft.enableEmission)){
						// Smoke is turned off only when invincibility does not need it.
						playerSmokeLeft.enableEmission = false;
						playerSmokeRight.enableEmission = false;
					}
					
					// Turbo glow fades at 0.5 per second before its object is hidden.
					colorTurbo.a = colorTurbo.a - delta*0.5f;
					fxTurboTransform.renderer.material.SetColor("_TintColor", colorTurbo);
					if (colorTurbo.a <= 0){
						colorTurbo.a = 0;
						fxTurboTransform.gameObject.SetActive(false);
					}
					
					Vector2 turboOffset = fxTurboTransform.renderer.material.mainTextureOffset;
					turboOffset.y = turboOffset.y + delta*3;
					if (turboOffset.y > 1)
						turboOffset.y = turboOffset.y - 1;
					fxTurboTransform.renderer.material.mainTextureOffset = turboOffset;
				}
				
				// Baloon FX -> COINS or STARS
				if (fxBonusParticlesGO.activeSelf){
					// OnTriggerEnter resets this timer on each coin or star, so the effect stays
					// on until 1 s after the last pickup.
					fxBonusParticlesTimer = fxBonusParticlesTimer + delta;
					
					if (fxBonusParticlesTimer >= FX_BONUS_TTL)
						fxBonusParticlesGO.SetActive(false);
				}
			}
			else if (state == DEAD){
				// Smoke stops at once on death; turbo and invincibility visuals fade.
				if (playerSmokeLeft.enableEmission){
					playerSmokeLeft.enableEmission = false;
					playerSmokeRight.enableEmission = false;
				}
				
				if (fxTurboTransform.gameObject.activeSelf){
					colorTurbo.a = colorTurbo.a - delta*0.5f;
					fxTurboTransform.renderer.material.SetColor("_TintColor", colorTurbo);
					if (colorTurbo.a <= 0){
						colorTurbo.a = 0;
						fxTurboTransform.gameObject.SetActive(false);
					}
					
					Vector2 turboOffset = fxTurboTransform.renderer.material.mainTextureOffset;
					turboOffset.y = turboOffset.y + delta*3;
					if (turboOffset.y > 1)
						turboOffset.y = turboOffset.y - 1;
					fxTurboTransform.renderer.material.mainTextureOffset = turboOffset;
				}
				
				// Invincibility
				if (invincibilityGO.activeSelf){
					// Fades at 0.5 per second here, faster than the 0.4 used while alive.
					colorInvincibility.a = colorInvincibility.a - delta*0.5f;
					invincibilityGO.renderer.material.SetColor("_TintColor", colorInvincibility);
					if (colorInvincibility.a <= 0){
						colorInvincibility.a = 0;
						invincibilityGO.SetActive(false);
					}
					
					Vector2 invincibilityOffset = invincibilityGO.renderer.material.mainTextureOffset;
					invincibilityOffset.y = invincibilityOffset.y + delta*3;
					if (invincibilityOffset.y > 1)
						invincibilityOffset.y = invincibilityOffset.y - 1;
					invincibilityGO.renderer.material.mainTextureOffset = invincibilityOffset;
				}
				
				// COINS or STARS
				if (fxBonusParticlesGO.activeSelf){
					fxBonusParticlesTimer = fxBonusParticlesTimer + delta;
					
					if (fxBonusParticlesTimer >= FX_BONUS_TTL)
						fxBonusParticlesGO.SetActive(false);
				}
				
				
				
				// Game Over
				gameOverTimer = gameOverTimer + delta;
				// For the first 2 s the camera keeps lastSpeed; then cameraAcc falls to 0 at 0.6
				// per second (about 1.67 s) or 0.4 with enableLifeUp (2.5 s), and the component
				// disables itself so Update stops.
				if (gameOverTimer >= WAIT_GAMEOVER_TTL){
					// On this path needGameOverState is not raised here.
					if (enableLifeUp){
						cameraAcc = Mathf.Clamp (cameraAcc - 0.4f*delta, 0.0f, 1.0f);
						Vector3 cameraPosition = cameraTransform.position;
						cameraPosition.z = cameraPosition.z - (lastSpeed*cameraAcc*delta);
						cameraTransform.position = cameraPosition;
						
						if (cameraAcc <= 0){
							enableLifeUp = false;
							
							this.enabled = false;
						}
					}
					else{
						cameraAcc = Mathf.Clamp (cameraAcc - 0.6f*delta, 0.0f, 1.0f);
						Vector3 cameraPosition = cameraTransform.position;
						cameraPosition.z = cameraPosition.z - (lastSpeed*cameraAcc*delta);
						cameraTransform.position = cameraPosition;
						
						if (cameraAcc <= 0){
							LoopHandler.needGameOverState = true;
							
							this.enabled = false;
						}
					}
				}
				else{
					Vector3 cameraPosition = cameraTransform.position;
					cameraPosition.z = cameraPosition.z - lastSpeed*delta;
					cameraTransform.position = cameraPosition;
				}
				
				// Simulate car (red motorcycle) movement
				if ( (causeOfDeath == VEHICLE) || (causeOfDeath == BORDER_LEFT) || (causeOfDeath == BORDER_RIGHT) ){
					// Vehicle and border deaths turn the chassis into a physics body: torque
					// tumbles it, and the collider, gravity and non-kinematic mode are enabled
					// once.
					chassisRigidbody.AddTorque(0, -500*delta, -1000*delta);
					
					if (!chassisCollider.enabled){
						chassisCollider.enabled = true;
						
						chassisRigidbody.useGravity = true;
						chassisRigidbody.isKinematic = false;
					}
					
					// The lower bound is 0 here, unlike while alive, so the bike coasts to a stop;
					// from 1.5 that takes 3.75 s.
					zAccelerationFactor = Mathf.Clamp (zAccelerationFactor - 0.4f*delta,
													   0.0f, Z_MAX_ACC);
					
					currentSpeed = Z_SPEED*zAccelerationFactor;
					
					Vector3 deadPosition = objectTransform.position;
					deadPosition.z = deadPosition.z - (currentSpeed*delta);
					objectTransform.position = deadPosition;
					if (causeOfDeath == BORDER_LEFT){
						// Sideways slide scales with the remaining factor, e.g. 15*1.5 = 22.5
						// units per second at top speed, and ends when the bike stops.
						deadPosition.x = deadPosition.x - (15 * zAccelerationFactor * delta);
						objectTransform.position = deadPosition;
					}
					else if (causeOfDeath == BORDER_RIGHT){
						deadPosition.x = deadPosition.x + (15 * zAccelerationFactor * delta);
						objectTransform.position = deadPosition;
					}
					
					// A ring still visible at death follows the sliding bike while fading out.
					if (magnetGO1.activeSelf){
						Vector3 magnetPosition = magnetGO1.transform.position;
						magnetPosition.x = objectTransform.position.x;
						magnetPosition.z = objectTransform.position.z;
						magnetGO1.transform.position = magnetPosition;
						
						magnetGO1.transform.Rotate(0, 0, 400*delta);
						
						colorMagnet.a = colorMagnet.a - delta*0.6f;
						magnetGO2.renderer.material.SetColor("_TintColor", colorMagnet);
						if (colorMagnet.a <= 0){
							colorMagnet.a = 0;
							magnetGO1.SetActive(false);
						}
					}
				}
				else if (causeOfDeath == COP){
					// A cop death only coasts the bike forward to a stop, with no physics or
					// slide.
					zAccelerationFactor = Mathf.Clamp (zAccelerationFactor - 0.4f*delta,
													   0.0f, Z_MAX_ACC);
					
					currentSpeed = Z_SPEED*zAccelerationFactor;

					Vector3 copPosition = objectTransform.position;
					copPosition.z = copPosition.z - (currentSpeed*delta);
					objectTransform.position = copPosition;
				}
				
				// Warning audio sfx
				if ( (this.audio != null) && (this.audio.isPlaying)){
					// Any audio still playing fades at 0.75 per second and stops at zero, with
					// volume reset to 1 for the next use.
					this.audio.volume = this.audio.volume - delta*0.75f;
					
					if (this.audio.volume <= 0){
						this.audio.volume = 1;
						
						this.audio.Stop();
					}
				}
			}
		}
	}
	
	/// <summary>
	/// Handles contacts only while LIVE; layer numbers come from StageHandler.
	/// </summary>
	public virtual void  OnTriggerEnter ( Collider other  ){
		if (state == LIVE){
			int layer = other.gameObject.layer;
			
			// KICK
			if (layer == StageHandler.ENEMY_02){
				float otherPositionX = other.gameObject.transform.position.x;
				// An enemy at greater x plays Left_Kick, otherwise Right_Kick; the two conditions
				// are complementary, so exactly one fires.
				if (otherPositionX > objectTransform.position.x)
					animation.CrossFade("Left_Kick", 0.5f);
				if (otherPositionX <= objectTransform.position.x)
					animation.CrossFade("Right_Kick", 0.5f);
					
				AudioManager.PlaySoundFX(AudioManager.PLAYER_KICK);
			}
			// VEHICLES
			else if (layer == StageHandler.ENEMY_01){
				// The check is on the ring object, so hits are also ignored while it fades out
				// after invincibility ends.
				if(!invincibilityGO.activeSelf){
					// Instantiate Ragdoll
					ragdollTransform = (Transform)Instantiate(ragdollPrefab, objectTransform.position, objectTransform.rotation);
					ragdollTransform.parent = objectTransform.parent;
					// Unlike border deaths, the ragdoll is not lifted 3 units first.
					ragdollTransform.rigidbody.AddForce(Vector3.up*5000);
					
					bikerTransform.gameObject.SetActive(false);
					
					state = DEAD;
					causeOfDeath = VEHICLE;
					lastSpeed = currentSpeed;
					
					Destroy(collider);
					bikeShadowGO.SetActive(false);
					
					AudioManager.PlaySoundFX(AudioManager.PLAYER_CRASH);
				}
			}
			// COP
			else if (layer == StageHandler.ENEMY_03){
				// A cop contact kills even during invincibility; no ragdoll is spawned, the rider
				// stays visible and no crash sound plays.
				state = DEAD;
				causeOfDeath = COP;
				lastSpeed = currentSpeed;
				
				Destroy(collider);
			}
			// BONUS COIN - BONUS STAR
			else if ( (layer == StageHandler.BONUS_COIN) || (layer == StageHandler.BONUS_STAR) ) {
				// Restarts the 1 s display time on every pickup.
				fxBonusParticlesTimer = 0;
				if (!fxBonusParticlesGO.activeSelf)
					fxBonusParticlesGO.SetActive(true);
			}
		}
	}
	
	public virtual void  OnTriggerStay ( Collider other  ){
		if (state == LIVE){
			
		}
	}
	
	public virtual void  OnTriggerExit ( Collider other  ){
		if (state == LIVE){
			
		}
	}
	
	/// <summary>
	/// Takes the current reading as neutral: rotateQ turns (0,0,-1) onto the snapshot, and its
	/// inverse rotates later readings back into that frame.
	/// </summary>
	public static void CalibrateAccelerometer(){
		Vector3 accelerationSnapshot = Input.acceleration;
		Quaternion rotateQ = Quaternion.FromToRotation(new Vector3(0.0f, 0.0f, -1.0f), accelerationSnapshot);
		calibrationQuaternion = Quaternion.Inverse(rotateQ);
	}
	
	public virtual Vector3 FixAcceleration (Vector3 acceleration){
		// Rotates the raw reading by the stored calibration; with the identity default the reading
		// comes back unchanged.
		Vector3 fixedAccelerometer = calibrationQuaternion * acceleration;
		
		return fixedAccelerometer;
	}
}
