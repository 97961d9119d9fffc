/*
 * Runs one pooled traffic vehicle. InitElement places and resets it, OnBecameVisible marks it
 * BORN, Update drives the BORN → LIVE → DEAD state machine, and FreeElement returns it to the pool
 * when it leaves view (and once at Start). While LIVE, four BoundingHandler triggers feed it: the
 * ahead list and brake flag choose the speed sub-state (NONE, DECELERATE, BRAKE), and the side
 * lists gate a lane change that runs ARROW_ACTIVATE → ARROW → STEER → ARROW_END. Shared
 * StageHandler statics hold one engine-sound slot per vehicle class and the last horn played. A
 * hit from the invincibility field switches to DEAD, where the vehicle slides back, bounces and
 * spins.
 */
using System;
using System.Collections;
using UnityEngine;

[Serializable]
public class EnemyHandler : MonoBehaviour
{
	/// <summary>
	/// Sets field defaults; InitElement resets almost all of them again each time the vehicle is
	/// taken from the pool.
	/// </summary>
	public EnemyHandler()
	{
		this.isFree = true;
		this.type = EnemyHandler.NONE;
		this.state = EnemyHandler.NONE;
		this.arrowState = EnemyHandler.NONE;
		this.xToReach = -1f;
		this.subState = EnemyHandler.NONE;
		this.zSpeed = EnemyHandler.BASE_Z_SPEED;
		this.zSpeedToReach = EnemyHandler.BASE_Z_SPEED;
		this.acceleration = 1f;
		this.deathAcc = 1f;
		this.deathRotSpeed = EnemyHandler.DEATH_ROT_SPEED;
		this.vehicleHornAudioSfxType = EnemyHandler.NONE;
		// Yaw 180 is the straight-ahead heading that steering later offsets from.
		this.rotVec = new Vector3(0f, 180f, 0f);
	}

	/// <summary>
	/// Empty hook called from Start; virtual so a subclass can load its own assets.
	/// </summary>
	public virtual void LoadInGameAssets()
	{
	}

	/// <summary>
	/// Empty hook called from OnDestroy.
	/// </summary>
	public virtual void UnloadInGameAssets()
	{
	}

	/// <summary>
	/// Puts the vehicle back in the pool. Clearing isVisible lets the next OnBecameVisible set BORN
	/// again.
	/// </summary>
	public virtual void FreeElement()
	{
		this.isFree = true;
		this.isVisible = false;
		// The clip is only assigned when this vehicle claims its class's engine slot in Update. So
		// a non-null clip means this vehicle owns the slot and must release it.
		if (this.audio != null && this.audio.clip != null)
		{
			// Slot 0 is shared by cars and super cars, 1 is vans, 2 is trucks, matching the claim
			// code in Update.
			if (this.type == EnemyHandler.TYPE_CAR || this.type == EnemyHandler.TYPE_SUPER_CAR)
			{
				StageHandler.currentVehicleEngineSfxCount[0] = 0;
			}
			else if (this.type == EnemyHandler.TYPE_VAN)
			{
				StageHandler.currentVehicleEngineSfxCount[1] = 0;
			}
			else if (this.type == EnemyHandler.TYPE_TRUCK)
			{
				StageHandler.currentVehicleEngineSfxCount[2] = 0;
			}
			this.audio.clip = null;
		}
		base.gameObject.SetActive(false);
	}

	/// <summary>
	/// Needs Start to have run first, because it uses the cached objectTransform.
	/// </summary>
	public virtual void InitElement(Vector3 pos)
	{
		this.isFree = false;
		// NONE keeps Update idle apart from audio handling until OnBecameVisible sets BORN.
		this.state = EnemyHandler.NONE;
		this.rotVec.x = (this.rotVec.z = 0f);
		this.rotVec.y = 180f;
		this.objectTransform.localEulerAngles = this.rotVec;
		this.objectTransform.position = pos;
		base.gameObject.SetActive(true);
		// Cruise speed is random per class. With BASE_Z_SPEED 10: trucks get 15–26, vans 16–27,
		// cars 18–29 and super cars 20–31, so the top matches MAX_SPEED.
		if (this.type == EnemyHandler.TYPE_TRUCK)
		{
			this.zSpeed = UnityEngine.Random.Range(EnemyHandler.BASE_Z_SPEED + 5f, EnemyHandler.BASE_Z_SPEED + 16f);
		}
		else if (this.type == EnemyHandler.TYPE_VAN)
		{
			this.zSpeed = UnityEngine.Random.Range(EnemyHandler.BASE_Z_SPEED + 6f, EnemyHandler.BASE_Z_SPEED + 17f);
		}
		else if (this.type == EnemyHandler.TYPE_CAR)
		{
			this.zSpeed = UnityEngine.Random.Range(EnemyHandler.BASE_Z_SPEED + 8f, EnemyHandler.BASE_Z_SPEED + 19f);
		}
		else if (this.type == EnemyHandler.TYPE_SUPER_CAR)
		{
			this.zSpeed = UnityEngine.Random.Range(EnemyHandler.BASE_Z_SPEED + 10f, EnemyHandler.BASE_Z_SPEED + 21f);
		}
		BoxCollider boxCollider = (BoxCollider)base.collider;
		// Half the body length plus 1. For a body 4 long this gives 3, which offsets the
		// look-ahead box from the vehicle's origin.
		this.colliderDelta = boxCollider.size.z * 0.5f + 1f;
		this.currentSpeed = this.zSpeed;
		// Range's int overload excludes the upper bound, so roll is 0..100; a probability of 0
		// never signals and 101 always does.
		int roll = UnityEngine.Random.Range(0, 101);
		// Traffic mode and trucks never request a lane change. A vehicle in the right lane signals
		// left, one in the left lane signals right, and any other x picks a side at random.
		if (roll < LevelsConfigurator.VEHICLE_ARROW_PROB && !StageHandler.trafficMode && this.type != EnemyHandler.TYPE_TRUCK)
		{
			if (this.objectTransform.position.x == StageHandler.LANE_RIGHT_POS.x)
			{
				this.arrowState = EnemyHandler.ARROW_ACTIVATE_LEFT;
			}
			else if (this.objectTransform.position.x == StageHandler.LANE_LEFT_POS.x)
			{
				this.arrowState = EnemyHandler.ARROW_ACTIVATE_RIGHT;
			}
			else
			{
				// The int overload returns 0 or 1, a 50/50 choice.
				roll = UnityEngine.Random.Range(0, 2);
				if (roll == 0)
				{
					this.arrowState = EnemyHandler.ARROW_ACTIVATE_LEFT;
				}
				else
				{
					this.arrowState = EnemyHandler.ARROW_ACTIVATE_RIGHT;
				}
			}
		}
		else
		{
			this.arrowState = EnemyHandler.ARROW_NONE;
		}
		this.subState = EnemyHandler.NONE;
		// The deceleration target starts at BASE_Z_SPEED. Only a vehicle ahead that is slower than
		// this lowers it.
		this.zSpeedToReach = EnemyHandler.BASE_Z_SPEED;
		this.yRotAcc = 0f;
		this.xToReach = -1f;
		this.arrowForewarning = 0f;
		this.arrowTimer = 0f;
		this.arrowFlashTimer = 0f;
		this.acceleration = 1f;
		this.brakeTimer = 0f;
		this.deathTimer = 0f;
		this.deathAcc = 1f;
		this.deathRotSpeed = EnemyHandler.DEATH_ROT_SPEED;
		this.t = 0f;
		// Kinematic with no gravity, so position comes only from the transform writes in Update.
		base.rigidbody.useGravity = false;
		base.rigidbody.isKinematic = true;
		if (this.leftArrow.activeSelf)
		{
			this.leftArrow.SetActive(false);
		}
		if (this.rightArrow.activeSelf)
		{
			this.rightArrow.SetActive(false);
		}
		// Both stop lights are always switched together, so checking one is enough.
		if (this.leftStop.activeSelf)
		{
			this.leftStop.SetActive(false);
			this.rightStop.SetActive(false);
		}
		// Drops neighbours recorded during the previous use of this pooled object.
		this.boundingUp.aheadVehicleList.Clear();
		this.boundingLeft.onTheLeftVehicleList.Clear();
		this.boundingRight.onTheRightVehicleList.Clear();
		this.boundingBrake.brake = false;
	}

	/// <summary>
	/// Caches the transform, maps the horn clip name to a type id 1–5 (any other name stays NONE),
	/// then frees the object so it starts inactive in the pool.
	/// </summary>
	public virtual void Start()
	{
		this.objectTransform = base.transform;
		if (this.vehicleHornAClip.name == "vehicle_horn_01")
		{
			this.vehicleHornAudioSfxType = 1;
		}
		else if (this.vehicleHornAClip.name == "vehicle_horn_02")
		{
			this.vehicleHornAudioSfxType = 2;
		}
		else if (this.vehicleHornAClip.name == "vehicle_horn_03")
		{
			this.vehicleHornAudioSfxType = 3;
		}
		else if (this.vehicleHornAClip.name == "vehicle_horn_04")
		{
			this.vehicleHornAudioSfxType = 4;
		}
		else if (this.vehicleHornAClip.name == "vehicle_horn_05")
		{
			this.vehicleHornAudioSfxType = 5;
		}
		this.LoadInGameAssets();
		this.FreeElement();
	}

	public virtual void Update()
	{
		// While paused, the engine loop is paused and nothing moves. The Play call below resumes
		// it on the first unpaused frame.
		if (LoopHandler.gameInPause)
		{
			if (this.audio != null && this.audio.clip != null && this.audio.isPlaying)
			{
				this.audio.Pause();
			}
			return;
		}
		if (this.audio != null && this.audio.clip != null && !this.audio.isPlaying)
		{
			this.audio.Play();
		}
		float dt = Time.deltaTime;
		// Caps the step at 1/16 s, so a long frame cannot jump the vehicle far.
		if (dt > 0.0625f)
		{
			dt = 0.0625f;
		}
		// BORN lasts a single frame: an optional horn, then LIVE.
		if (this.state == EnemyHandler.BORN)
		{
			// Sounds a horn only with sound on and when the last horn played was a different type.
			// Range(1,101) yields 1–100, so ≤35 is a 35% chance.
			if (this.audio != null && LoopHandler.enableSound != 0 && (StageHandler.currentVehicleHornType == EnemyHandler.NONE || StageHandler.currentVehicleHornType != this.vehicleHornAudioSfxType))
			{
				if (UnityEngine.Random.Range(1, 101) <= 35)
				{
					StageHandler.currentVehicleHornType = this.vehicleHornAudioSfxType;
					this.audio.PlayOneShot(this.vehicleHornAClip);
				}
			}
			this.state = EnemyHandler.LIVE;
			return;
		}
		if (this.state == EnemyHandler.LIVE)
		{
			// The look-ahead length scales with speed: 31 gives 15 and 15.5 gives 7.5. The center
			// puts the box's near end colliderDelta from the origin.
			float lookAheadLength = this.currentSpeed * EnemyHandler.MAX_COLLIDER_SIZE / EnemyHandler.MAX_SPEED;
			if (!lookAheadLength.Equals(this.boundingUp.boxCollider.size))
			{
				this.boundingUp.boxCollider.size = new Vector3(this.boundingUp.boxCollider.size.x, this.boundingUp.boxCollider.size.y, lookAheadLength);
				this.boundingUp.boxCollider.center = new Vector3(this.boundingUp.boxCollider.center.x, this.boundingUp.boxCollider.center.y, -(lookAheadLength * 0.5f) - this.colliderDelta);
			}
			int i = 0;
			EnemyHandler enemyHandler = null;
			if (this.type == EnemyHandler.TYPE_CAR || this.type == EnemyHandler.TYPE_TRUCK || this.type == EnemyHandler.TYPE_VAN || this.type == EnemyHandler.TYPE_SUPER_CAR)
			{
				// Cruising. After BRAKE, acceleration ramps from 0 back to 1 at 0.5 per second,
				// which takes 2 s.
				if (this.subState == EnemyHandler.NONE)
				{
					if (this.acceleration != 1f)
					{
						this.acceleration = Mathf.Clamp(this.acceleration + dt * 0.5f, 0f, 1f);
					}
					this.objectTransform.position += this.zSpeed * this.objectTransform.forward * this.acceleration * dt;
					// A brake signal takes priority over a vehicle ahead. Both switch on the stop
					// lights.
					if (this.boundingBrake.brake)
					{
						this.subState = EnemyHandler.BRAKE;
						this.currentSpeed = this.zSpeed;
						if (!this.rightStop.activeSelf)
						{
							this.rightStop.SetActive(true);
							this.leftStop.SetActive(true);
						}
					}
					else if (this.boundingUp.aheadVehicleList.Count > 0)
					{
						this.subState = EnemyHandler.DECELERATE;
						this.currentSpeed = this.zSpeed;
						if (!this.rightStop.activeSelf)
						{
							this.rightStop.SetActive(true);
							this.leftStop.SetActive(true);
						}
					}
				}
				else if (this.subState == EnemyHandler.DECELERATE)
				{
					if (this.boundingBrake.brake)
					{
						this.subState = EnemyHandler.BRAKE;
						if (!this.rightStop.activeSelf)
						{
							this.rightStop.SetActive(true);
							this.leftStop.SetActive(true);
						}
					}
					else if (this.boundingUp.aheadVehicleList.Count > 0)
					{
						// Nulls are removed in place and i is stepped back so no entry is skipped.
						// Otherwise the target becomes the slowest ahead speed that is below both
						// current speed and the current target.
						for (i = 0; i < this.boundingUp.aheadVehicleList.Count; i++)
						{
							enemyHandler = (EnemyHandler)this.boundingUp.aheadVehicleList[i];
							if (enemyHandler == null)
							{
								((CollectionBase)this.boundingUp.aheadVehicleList).RemoveAt(i);
								i--;
							}
							else if (!(enemyHandler.currentSpeed >= this.currentSpeed) && !(enemyHandler.currentSpeed >= this.zSpeedToReach))
							{
								this.zSpeedToReach = enemyHandler.currentSpeed;
							}
						}
						if (this.acceleration != 1f)
						{
							this.acceleration = Mathf.Clamp(this.acceleration + dt * 1f, 0f, 1f);
						}
						// Speed drops by 1.5 × (zSpeed − target) per second, clamped to [target,
						// zSpeed]. Example: zSpeed 25 and target 10 lose 22.5/s, so the vehicle
						// reaches 10 in about 0.67 s.
						this.currentSpeed = Mathf.Clamp(this.currentSpeed - (this.zSpeed - this.zSpeedToReach) * 1.5f * dt, this.zSpeedToReach, this.zSpeed);
						this.objectTransform.position += this.currentSpeed * this.objectTransform.forward * this.acceleration * dt;
						// Stop lights go off once the target is reached. The sub-state stays
						// DECELERATE until a brake signal arrives.
						if (this.currentSpeed <= this.zSpeedToReach && this.rightStop.activeSelf)
						{
							this.rightStop.SetActive(false);
							this.leftStop.SetActive(false);
						}
					}
					else
					{
						// The ahead list is empty, but easing toward the target continues the same
						// way.
						if (this.acceleration != 1f)
						{
							this.acceleration = Mathf.Clamp(this.acceleration + dt * 1f, 0f, 1f);
						}
						this.currentSpeed = Mathf.Clamp(this.currentSpeed - (this.zSpeed - this.zSpeedToReach) * 1.5f * dt, this.zSpeedToReach, this.zSpeed);
						this.objectTransform.position += this.currentSpeed * this.objectTransform.forward * this.acceleration * dt;
						if (this.currentSpeed <= this.zSpeedToReach && this.rightStop.activeSelf)
						{
							this.rightStop.SetActive(false);
							this.leftStop.SetActive(false);
						}
					}
				}
				// A plain if, so a switch to BRAKE made earlier in this frame is handled in the
				// same frame.
				if (this.subState == EnemyHandler.BRAKE)
				{
					// Leaving BRAKE needs 0.5 s in a row without a brake signal. It then returns
					// to NONE with acceleration 0, so the vehicle pulls away gradually.
					if (!this.boundingBrake.brake)
					{
						this.brakeTimer += dt;
						if (this.brakeTimer >= 0.5f)
						{
							this.subState = EnemyHandler.NONE;
							this.acceleration = 0f;
							this.brakeTimer = 0f;
							if (this.rightStop.activeSelf)
							{
								this.rightStop.SetActive(false);
								this.leftStop.SetActive(false);
							}
						}
					}
					else
					{
						this.brakeTimer = 0f;
					}
					// The flag is cleared every frame, so braking continues only if the flag is
					// set again before the next frame.
					this.boundingBrake.brake = false;
					if (this.acceleration != 0f)
					{
						// Acceleration falls at 5 per second and hits 0 in 0.2 s, which scales the
						// motion down to a stop.
						this.acceleration = Mathf.Clamp(this.acceleration - 5f * dt, 0f, 1f);
					}
					this.objectTransform.position += this.currentSpeed * this.objectTransform.forward * this.acceleration * dt;
				}
				bool signalLaneFree = true;
				// A signal only starts when there is no biker, or the cop biker is off screen, and
				// this vehicle is on screen.
				if (ElementsGenerator.currentBiker == ElementsGenerator.BIKER_NONE || (ElementsGenerator.currentBiker == ElementsGenerator.BIKER_COP && !BikersHandler.copVisibility))
				{
					if (this.isVisible)
					{
						if (this.arrowState == EnemyHandler.ARROW_ACTIVATE_LEFT || this.arrowState == EnemyHandler.ARROW_ACTIVATE_RIGHT)
						{
							if (this.arrowState == EnemyHandler.ARROW_ACTIVATE_RIGHT)
							{
								if (this.boundingRight.onTheRightVehicleList.Count > 0)
								{
									for (i = 0; i < this.boundingRight.onTheRightVehicleList.Count; i++)
									{
										enemyHandler = (EnemyHandler)this.boundingRight.onTheRightVehicleList[i];
										if (enemyHandler == null)
										{
											((CollectionBase)this.boundingRight.onTheRightVehicleList).RemoveAt(i);
											i--;
										}
										else
										{
											// A neighbour blocks if it is signalling or steering
											// toward this side, or is within LANE_WIDTH + 0.1 =
											// 4.1 in x.
											if (enemyHandler.arrowState != EnemyHandler.ARROW_LEFT && enemyHandler.arrowState != EnemyHandler.STEER_LEFT && Mathf.Abs(enemyHandler.transform.position.x - this.objectTransform.position.x) > EnemyHandler.LANE_WIDTH + 0.1f)
											{
												continue;
											}
											signalLaneFree = false;
											break;
										}
									}
								}
								// Target x: from an outer lane it is the middle lane, and from the
								// middle (±0.1) it is the right lane.
								if (signalLaneFree)
								{
									this.arrowState = EnemyHandler.ARROW_RIGHT;
									if (this.objectTransform.position.x > StageHandler.LANE_MIDDLE_POS.x + 0.1f)
									{
										this.xToReach = StageHandler.LANE_MIDDLE_POS.x;
									}
									else if (this.objectTransform.position.x < StageHandler.LANE_MIDDLE_POS.x - 0.1f)
									{
										this.xToReach = StageHandler.LANE_MIDDLE_POS.x;
									}
									else
									{
										this.xToReach = StageHandler.LANE_RIGHT_POS.x;
									}
									// Steering is delayed 0.2 s at half or more of the player's
									// top speed (2 s when that speed equals Z_MIN_SPEED);
									// otherwise the delay is a random 0.4–0.8 s.
									if (PlayerHandler.currentSpeed >= PlayerHandler.Z_MAX_SPEED * 0.5f)
									{
										if (PlayerHandler.currentSpeed == PlayerHandler.Z_MIN_SPEED)
										{
											this.arrowForewarning = 2f;
										}
										else
										{
											this.arrowForewarning = 0.2f;
										}
									}
									else
									{
										this.arrowForewarning = UnityEngine.Random.Range(EnemyHandler.MIN_FOREWARNING_TTL, EnemyHandler.MAX_FOREWARNING_TTL);
									}
								}
								else
								{
									// ARROW_NONE is never turned back into a request, so a blocked
									// vehicle keeps its lane until reused.
									this.arrowState = EnemyHandler.ARROW_NONE;
								}
							}
							else if (this.arrowState == EnemyHandler.ARROW_ACTIVATE_LEFT)
							{
								// Mirror of the right-side check, with left and right swapped.
								if (this.boundingLeft.onTheLeftVehicleList.Count > 0)
								{
									for (i = 0; i < this.boundingLeft.onTheLeftVehicleList.Count; i++)
									{
										enemyHandler = (EnemyHandler)this.boundingLeft.onTheLeftVehicleList[i];
										if (enemyHandler == null)
										{
											((CollectionBase)this.boundingLeft.onTheLeftVehicleList).RemoveAt(i);
											i--;
										}
										else
										{
											if (enemyHandler.arrowState != EnemyHandler.ARROW_RIGHT && enemyHandler.arrowState != EnemyHandler.STEER_RIGHT && Mathf.Abs(enemyHandler.transform.position.x - this.objectTransform.position.x) > EnemyHandler.LANE_WIDTH + 0.1f)
											{
												continue;
											}
											signalLaneFree = false;
											break;
										}
									}
								}
								if (signalLaneFree)
								{
									this.arrowState = EnemyHandler.ARROW_LEFT;
									if (this.objectTransform.position.x > StageHandler.LANE_MIDDLE_POS.x + 0.1f)
									{
										this.xToReach = StageHandler.LANE_MIDDLE_POS.x;
									}
									else if (this.objectTransform.position.x < StageHandler.LANE_MIDDLE_POS.x - 0.1f)
									{
										this.xToReach = StageHandler.LANE_MIDDLE_POS.x;
									}
									else
									{
										// From the middle, the left lane is the target.
										this.xToReach = StageHandler.LANE_LEFT_POS.x;
									}
									if (PlayerHandler.currentSpeed >= PlayerHandler.Z_MAX_SPEED * 0.5f)
									{
										if (PlayerHandler.currentSpeed == PlayerHandler.Z_MIN_SPEED)
										{
											this.arrowForewarning = 2f;
										}
										else
										{
											this.arrowForewarning = 0.2f;
										}
									}
									else
									{
										this.arrowForewarning = UnityEngine.Random.Range(EnemyHandler.MIN_FOREWARNING_TTL, EnemyHandler.MAX_FOREWARNING_TTL);
									}
								}
								else
								{
									this.arrowState = EnemyHandler.ARROW_NONE;
								}
							}
						}
					}
				}
				bool steerLaneFree = true;
				if (this.arrowState == EnemyHandler.ARROW_LEFT || this.arrowState == EnemyHandler.ARROW_RIGHT)
				{
					// Once the forewarning delay has passed, the side is checked again each frame.
					// If it is blocked, the arrow keeps flashing and the check repeats on the next
					// frame.
					if (this.arrowTimer >= this.arrowForewarning)
					{
						if (this.arrowState == EnemyHandler.ARROW_RIGHT)
						{
							if (this.boundingRight.onTheRightVehicleList.Count > 0)
							{
								for (i = 0; i < this.boundingRight.onTheRightVehicleList.Count; i++)
								{
									enemyHandler = (EnemyHandler)this.boundingRight.onTheRightVehicleList[i];
									if (enemyHandler == null)
									{
										((CollectionBase)this.boundingRight.onTheRightVehicleList).RemoveAt(i);
										i--;
									}
									else
									{
										if (enemyHandler.arrowState != EnemyHandler.ARROW_LEFT && enemyHandler.arrowState != EnemyHandler.STEER_LEFT && Mathf.Abs(enemyHandler.transform.position.x - this.objectTransform.position.x) > EnemyHandler.LANE_WIDTH + 0.1f)
										{
											continue;
										}
										steerLaneFree = false;
										break;
									}
								}
							}
							if (steerLaneFree)
							{
								this.arrowState = EnemyHandler.STEER_RIGHT;
							}
						}
						else if (this.arrowState == EnemyHandler.ARROW_LEFT)
						{
							if (this.boundingLeft.onTheLeftVehicleList.Count > 0)
							{
								for (i = 0; i < this.boundingLeft.onTheLeftVehicleList.Count; i++)
								{
									enemyHandler = (EnemyHandler)this.boundingLeft.onTheLeftVehicleList[i];
									if (enemyHandler == null)
									{
										((CollectionBase)this.boundingLeft.onTheLeftVehicleList).RemoveAt(i);
										i--;
									}
									else
									{
										if (enemyHandler.arrowState != EnemyHandler.ARROW_RIGHT && enemyHandler.arrowState != EnemyHandler.STEER_RIGHT && Mathf.Abs(enemyHandler.transform.position.x - this.objectTransform.position.x) > EnemyHandler.LANE_WIDTH + 0.1f)
										{
											continue;
										}
										steerLaneFree = false;
										break;
									}
								}
							}
							if (steerLaneFree)
							{
								this.arrowState = EnemyHandler.STEER_LEFT;
							}
						}
					}
					else
					{
						this.arrowTimer += dt;
					}
				}
				// Lateral movement comes from driving along a rotated forward vector. Yaw grows at
				// 0.1 per second (each 0.1 adds 10° of MAX_Y_ROT) until the vehicle is within 2
				// of, or past, xToReach, then it unwinds. Reaching 0 ends the steer. Nothing
				// happens during BRAKE.
				if (this.arrowState == EnemyHandler.STEER_LEFT && this.subState != EnemyHandler.BRAKE)
				{
					if (this.objectTransform.position.x >= this.xToReach || Mathf.Abs(this.objectTransform.position.x - this.xToReach) <= 2f)
					{
						this.yRotAcc = Mathf.Clamp(this.yRotAcc - 0.1f * dt, 0f, 1f);
						this.rotVec.x = (this.rotVec.z = 0f);
						this.rotVec.y = 180f - EnemyHandler.MAX_Y_ROT * this.yRotAcc;
						this.objectTransform.localEulerAngles = this.rotVec;
						if (Mathf.Approximately(this.yRotAcc, 0f))
						{
							this.arrowState = EnemyHandler.ARROW_END;
						}
					}
					else
					{
						this.yRotAcc = Mathf.Clamp(this.yRotAcc + 0.1f * dt, 0f, 1f);
						this.rotVec.x = (this.rotVec.z = 0f);
						this.rotVec.y = 180f - EnemyHandler.MAX_Y_ROT * this.yRotAcc;
						this.objectTransform.localEulerAngles = this.rotVec;
					}
				}
				else if (this.arrowState == EnemyHandler.STEER_RIGHT && this.subState != EnemyHandler.BRAKE)
				{
					// Same as the left case, with yaw added and x compared the other way.
					if (this.objectTransform.position.x <= this.xToReach || Mathf.Abs(this.objectTransform.position.x - this.xToReach) <= 2f)
					{
						this.yRotAcc = Mathf.Clamp(this.yRotAcc - 0.1f * dt, 0f, 1f);
						this.rotVec.x = (this.rotVec.z = 0f);
						this.rotVec.y = 180f + EnemyHandler.MAX_Y_ROT * this.yRotAcc;
						this.objectTransform.localEulerAngles = this.rotVec;
						if (Mathf.Approximately(this.yRotAcc, 0f))
						{
							this.arrowState = EnemyHandler.ARROW_END;
						}
					}
					else
					{
						this.yRotAcc = Mathf.Clamp(this.yRotAcc + 0.1f * dt, 0f, 1f);
						this.rotVec.x = (this.rotVec.z = 0f);
						this.rotVec.y = 180f + EnemyHandler.MAX_Y_ROT * this.yRotAcc;
						this.objectTransform.localEulerAngles = this.rotVec;
					}
				}
				else if (this.arrowState == EnemyHandler.ARROW_END)
				{
					if (this.rightArrow.activeSelf)
					{
						this.rightArrow.SetActive(false);
					}
					if (this.leftArrow.activeSelf)
					{
						this.leftArrow.SetActive(false);
					}
					if (this.objectTransform.position.x != this.xToReach)
					{
						if (this.objectTransform.position.x > this.xToReach)
						{
							this.objectTransform.position = new Vector3(this.objectTransform.position.x - dt * 0.5f, this.objectTransform.position.y, this.objectTransform.position.z);
						}
						else if (this.objectTransform.position.x < this.xToReach)
						{
							this.objectTransform.position = new Vector3(this.objectTransform.position.x + dt * 0.5f, this.objectTransform.position.y, this.objectTransform.position.z);
						}
						// Snaps to the target once within one step, so x cannot overshoot and
						// oscillate.
						if (Mathf.Abs(this.objectTransform.position.x - this.xToReach) <= dt * 0.5f)
						{
							this.objectTransform.position = new Vector3(this.xToReach, this.objectTransform.position.y, this.objectTransform.position.z);
						}
					}
				}
				// While signalling or steering, the arrow toggles every 0.3 s.
				if (this.arrowState == EnemyHandler.ARROW_RIGHT || this.arrowState == EnemyHandler.STEER_RIGHT)
				{
					this.arrowFlashTimer += dt;
					if (this.arrowFlashTimer >= EnemyHandler.ARROW_FLASH_TTL)
					{
						this.arrowFlashTimer = 0f;
						if (!this.rightArrow.activeSelf)
						{
							this.rightArrow.SetActive(true);
						}
						else
						{
							this.rightArrow.SetActive(false);
						}
					}
				}
				else if (this.arrowState == EnemyHandler.ARROW_LEFT || this.arrowState == EnemyHandler.STEER_LEFT)
				{
					this.arrowFlashTimer += dt;
					if (this.arrowFlashTimer >= EnemyHandler.ARROW_FLASH_TTL)
					{
						this.arrowFlashTimer = 0f;
						if (!this.leftArrow.activeSelf)
						{
							this.leftArrow.SetActive(true);
						}
						else
						{
							this.leftArrow.SetActive(false);
						}
					}
				}
			}
			// An engine loop starts only with sound on, no clip yet, and a free class slot (0).
			// The slot is set to 1 to claim it, and FreeElement sets it back.
			if (this.audio != null && this.audio.clip == null && LoopHandler.enableSound != 0 && ((this.type == EnemyHandler.TYPE_CAR || this.type == EnemyHandler.TYPE_SUPER_CAR) && StageHandler.currentVehicleEngineSfxCount[0] == 0 || (this.type == EnemyHandler.TYPE_VAN && StageHandler.currentVehicleEngineSfxCount[1] == 0 || (this.type == EnemyHandler.TYPE_TRUCK && StageHandler.currentVehicleEngineSfxCount[2] == 0))))
			{
				this.audio.clip = this.vehicleEngineAClip;
				this.audio.loop = true;
				this.audio.Play();
				if (this.type == EnemyHandler.TYPE_CAR || this.type == EnemyHandler.TYPE_SUPER_CAR)
				{
					StageHandler.currentVehicleEngineSfxCount[0] = 1;
				}
				else if (this.type == EnemyHandler.TYPE_VAN)
				{
					StageHandler.currentVehicleEngineSfxCount[1] = 1;
				}
				else if (this.type == EnemyHandler.TYPE_TRUCK)
				{
					StageHandler.currentVehicleEngineSfxCount[2] = 1;
				}
			}
		}
		else if (this.state == EnemyHandler.DEAD)
		{
			this.deathTimer += dt;
			// After 0.2 s, deathAcc falls at 3 per second, so slide and spin stop about 1/3 s
			// later.
			if (this.deathTimer >= EnemyHandler.DEATH_TTL)
			{
				this.deathAcc = Mathf.Clamp(this.deathAcc - 3f * dt, 0f, 1f);
			}
			// Slides toward -z at the player's speed plus 5, scaled by deathAcc.
			float slideDistance = (PlayerHandler.currentSpeed + 5f) * this.deathAcc * dt;
			this.objectTransform.position = new Vector3(this.objectTransform.position.x, this.objectTransform.position.y, this.objectTransform.position.z - slideDistance);
			this.t += 5f * dt;
			// Height bounces between 0 and 3. t grows 5 per second, so one full bounce takes 1.2
			// s.
			float height = Mathf.PingPong(this.t, 3f);
			this.objectTransform.position = new Vector3(this.objectTransform.position.x, height, this.objectTransform.position.z);
			// Spins at ±300°/s, scaled by deathAcc.
			this.objectTransform.Rotate(0f, this.deathRotSpeed * this.deathAcc * dt, 0f);
		}
	}

	/// <summary>
	/// Only the first time the vehicle enters view in each use starts it, since FreeElement clears
	/// isVisible.
	/// </summary>
	public virtual void OnBecameVisible()
	{
		if (!this.isVisible)
		{
			this.isVisible = true;
			this.state = EnemyHandler.BORN;
		}
	}

	/// <summary>
	/// The guard stops a vehicle that was never seen from being freed here.
	/// </summary>
	public virtual void OnBecameInvisible()
	{
		if (this.isVisible)
		{
			this.FreeElement();
		}
	}

	public virtual void OnDestroy()
	{
		this.UnloadInGameAssets();
	}

	/// <summary>
	/// Only LIVE vehicles can be killed.
	/// </summary>
	public virtual void OnTriggerEnter(Collider other)
	{
		if (this.state == EnemyHandler.LIVE)
		{
			int layer = other.gameObject.layer;
			if (layer == StageHandler.INVINCIBILITY_FIELD && this.state != EnemyHandler.DEAD)
			{
				// The spin direction depends on the hit side: a field at a smaller x spins the
				// vehicle negatively.
				if (other.gameObject.transform.position.x < this.objectTransform.position.x)
				{
					this.deathRotSpeed = -EnemyHandler.DEATH_ROT_SPEED;
				}
				else
				{
					this.deathRotSpeed = EnemyHandler.DEATH_ROT_SPEED;
				}
				this.state = EnemyHandler.DEAD;
				AudioManager.PlaySoundFX(AudioManager.VEHICLE_HIT);
			}
		}
	}

	/// <summary>
	/// Left at the default 0. State, sub-state and arrow codes use distinct values, so they cannot
	/// be confused.
	/// </summary>
	[NonSerialized]
	public static int BORN;

	[NonSerialized]
	public static int NONE = -1;

	[NonSerialized]
	public static int LIVE = 1;

	[NonSerialized]
	public static int DEAD = 2;

	[NonSerialized]
	public static int DECELERATE = 7;

	[NonSerialized]
	public static int BRAKE = 11;

	[NonSerialized]
	public static int TYPE_CAR = 1;

	[NonSerialized]
	public static int TYPE_VAN = 2;

	[NonSerialized]
	public static int TYPE_TRUCK = 3;

	[NonSerialized]
	public static int TYPE_SUPER_CAR = 4;

	[NonSerialized]
	public static int ARROW_LEFT = 5;

	[NonSerialized]
	public static int ARROW_RIGHT = 6;

	[NonSerialized]
	public static int ARROW_END = 8;

	[NonSerialized]
	public static int ARROW_NONE = 9;

	[NonSerialized]
	public static int STEER_LEFT = 10;

	[NonSerialized]
	public static int STEER_RIGHT = 12;

	[NonSerialized]
	public static int ARROW_ACTIVATE_LEFT = 13;

	[NonSerialized]
	public static int ARROW_ACTIVATE_RIGHT = 14;

	/// <summary>
	/// The random range, in seconds, for the forewarning delay before steering.
	/// </summary>
	[NonSerialized]
	public static float MIN_FOREWARNING_TTL = 0.4f;

	[NonSerialized]
	public static float MAX_FOREWARNING_TTL = 0.8f;

	[NonSerialized]
	public static float ARROW_FLASH_TTL = 0.3f;

	/// <summary>
	/// Also the x-distance within which a side neighbour counts as blocking.
	/// </summary>
	[NonSerialized]
	public static float LANE_WIDTH = 4f;

	[NonSerialized]
	public static float BASE_Z_SPEED = 10f;

	[NonSerialized]
	public static float MIN_Z_SPEED = 5f;

	[NonSerialized]
	public static float MAX_Y_ROT = 100f;

	[NonSerialized]
	public static float DEATH_ROT_SPEED = 300f;

	[NonSerialized]
	public static float DEATH_TTL = 0.2f;

	/// <summary>
	/// The look-ahead box length reached at MAX_SPEED.
	/// </summary>
	[NonSerialized]
	public static float MAX_COLLIDER_SIZE = 15f;

	[NonSerialized]
	public static float MAX_SPEED = 31f;

	/// <summary>
	/// True while the vehicle sits in the pool.
	/// </summary>
	public bool isFree;

	public int type;

	public int state;

	public int arrowState;

	/// <summary>
	/// Other vehicles read this when choosing their deceleration target.
	/// </summary>
	public float currentSpeed;

	/// <summary>
	/// -1 means no lane target has been set.
	/// </summary>
	public float xToReach;

	public Transform objectTransform;

	/// <summary>
	/// Its aheadVehicleList drives DECELERATE.
	/// </summary>
	public BoundingHandler boundingUp;

	/// <summary>
	/// Its brake flag drives BRAKE and is cleared by this class each BRAKE frame.
	/// </summary>
	public BoundingHandler boundingBrake;

	public BoundingHandler boundingLeft;

	public BoundingHandler boundingRight;

	public GameObject leftArrow;

	public GameObject rightArrow;

	public GameObject leftStop;

	public GameObject rightStop;

	public AudioClip vehicleEngineAClip;

	public AudioClip vehicleHornAClip;

	/// <summary>
	/// NONE, DECELERATE or BRAKE.
	/// </summary>
	private int subState;

	private bool isVisible;

	private float zSpeed;

	private float zSpeedToReach;

	/// <summary>
	/// The steering amount from 0 to 1, as a fraction of MAX_Y_ROT.
	/// </summary>
	private float yRotAcc;

	private float arrowForewarning;

	private float arrowTimer;

	private float arrowFlashTimer;

	/// <summary>
	/// The motion multiplier from 0 to 1.
	/// </summary>
	private float acceleration;

	private float brakeTimer;

	private float colliderDelta;

	private float deathTimer;

	private float deathAcc;

	private float deathRotSpeed;

	/// <summary>
	/// 1–5 from the horn clip name, else NONE.
	/// </summary>
	private int vehicleHornAudioSfxType;

	private Vector3 rotVec;

	/// <summary>
	/// The phase fed to PingPong for the death bounce.
	/// </summary>
	private float t;
}
