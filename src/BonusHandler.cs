/*
 * Drives one pooled pickup, which can be a coin, a star or a magnet. InitElement takes a free
 * element, moves its parent to a position and activates it. When the pickup first becomes visible
 * its state is set to BORN, and the next Update makes it LIVE. Only a LIVE pickup animates and
 * reacts to triggers. Touching the player scores the pickup, plays a sound and marks it DEAD, and
 * Update then frees it. Leaving the view after being seen frees it directly. Coins that enter a
 * magnet field are pulled toward that field's transform for as long as its object stays active.
 */
using UnityEngine;

public class BonusHandler : MonoBehaviour
{
	public static int BORN;

	public static int NONE = -1;

	public static int LIVE = 1;

	public static int DEAD = 2;

	public static int REACH_PLAYER = 3;

	public static int TYPE_COIN;

	public static int TYPE_STAR = 1;

	public static int TYPE_MAGNET = 2;

	public static int COIN_SCORE = 1;

	public static int STAR_SCORE = 1;

	public static int MAGNET_SCORE = 1;

	/// <summary>
	/// Pool flag: InitElement clears it and FreeElement sets it again.
	/// </summary>
	public bool isFree;

	public int bonusType;

	public int state;

	/// <summary>
	/// Holds only NONE or REACH_PLAYER, the second meaning a magnet field is pulling this coin.
	/// </summary>
	private int subState;

	private bool isVisible;

	/// <summary>
	/// Speed factor of the magnet pull: it grows by 5 per second up to 10 and is reset by
	/// InitElement.
	/// </summary>
	private float acc;

	private Vector3 upVec;

	private Vector3 dirVec;

	private float angleRot;

	private Transform objectTransform;

	private Renderer objectRenderer;

	private Transform magnetTransform;

	public BonusHandler()
	{
		isFree = true;
		bonusType = NONE;
		state = NONE;
		subState = NONE;
		upVec = new Vector3(0, 4, 0);
		dirVec = Vector3.zero;
	}

	public virtual void LoadInGameAssets()
	{
	}

	public virtual void UnloadInGameAssets()
	{
	}

	public virtual void FreeElement()
	{
		isFree = true;
		isVisible = false;
		// Deactivating the parent also deactivates this child object, so its Update stops running
		// until the next InitElement.
		objectTransform.parent.gameObject.SetActive(false);
	}

	public virtual void InitElement(Vector3 pos)
	{
		isFree = false;
		state = NONE;
		subState = NONE;
		// Coins get a random starting yaw so that coins placed together do not spin in step.
		if (bonusType == TYPE_COIN)
		{
			objectTransform.localEulerAngles = new Vector3(0, Random.Range(0, 360), 0);
		}
		else
		{
			objectTransform.localEulerAngles = Vector3.zero;
		}
		objectTransform.localScale = new Vector3(1, 1, 1);
		// The parent is what gets positioned and moved; this object keeps its local offset under
		// it.
		objectTransform.parent.position = pos;
		acc = 0;
		objectTransform.parent.gameObject.SetActive(true);
	}

	public virtual void Start()
	{
		objectTransform = transform;
		objectRenderer = renderer;
		LoadInGameAssets();
		// Freeing itself on Start means each element begins inactive in the pool.
		FreeElement();
	}

	public virtual void Update()
	{
		if (LoopHandler.gameInPause)
		{
			return;
		}
		float dt = Time.deltaTime;
		if (dt > 0.0625f)
		{
			dt = 0.0625f;
		}
		if (state == BORN)
		{
			state = LIVE;
		}
		else if (state == LIVE)
		{
			if (bonusType == TYPE_COIN)
			{
				// Coins spin at 400 degrees per second about Y; stars and magnets spin at 200
				// degrees per second about Z.
				objectTransform.Rotate(0, dt * 400, 0);
			}
			else
			{
				objectTransform.Rotate(0, 0, dt * 200);
			}
			if (bonusType == TYPE_STAR || bonusType == TYPE_MAGNET)
			{
				angleRot += dt;
				// pulse swings between -0.5 and 0.5, and any scale below 1 is reset to 1, so the
				// object only ever grows. For example, pulse 0.3 gives a scale of 1.3, while pulse
				// -0.3 gives 0.7, which is raised back to 1.
				float pulse = Mathf.Sin(angleRot * 12) * 0.5f;
				objectTransform.localScale = new Vector3(1, 1, 1) + new Vector3(pulse, pulse, 0);
				if (!(objectTransform.localScale.x >= 1f))
				{
					objectTransform.localScale = new Vector3(1, 1, 1);
				}
				// Stars and magnets travel toward -z at EnemyHandler.MAX_SPEED units per second;
				// coins are not moved here.
				float z = objectTransform.parent.position.z - EnemyHandler.MAX_SPEED * dt;
				Vector3 position = objectTransform.parent.position;
				position.z = z;
				objectTransform.parent.position = position;
			}
			if (bonusType == TYPE_COIN && subState == REACH_PLAYER)
			{
				if (magnetTransform != null && magnetTransform.gameObject.activeSelf)
				{
					// Only x and z are set while y stays 0, so after normalizing the pull is
					// purely horizontal.
					dirVec.x = magnetTransform.position.x - objectTransform.position.x;
					dirVec.z = magnetTransform.position.z - objectTransform.position.z;
					dirVec.Normalize();
					// Each frame's step is direction * dt * acc * PlayerHandler.currentSpeed; acc
					// reaches its cap of 10 after 2 s of pulling.
					acc = Mathf.Clamp(acc + dt * 5f, 0, 10f);
					float x = objectTransform.parent.position.x + dirVec.x * dt * acc * PlayerHandler.currentSpeed;
					Vector3 position = objectTransform.parent.position;
					position.x = x;
					objectTransform.parent.position = position;
					float z = objectTransform.parent.position.z + dirVec.z * dt * acc * PlayerHandler.currentSpeed;
					position = objectTransform.parent.position;
					position.z = z;
					objectTransform.parent.position = position;
				}
				else
				{
					// Once the magnet object is gone or inactive, the pull stops and the coin
					// stays where it is.
					subState = NONE;
				}
			}
		}
		else if (state == DEAD)
		{
			FreeElement();
		}
	}

	public virtual void OnBecameVisible()
	{
		// isVisible keeps a second visibility event from sending the pickup back to BORN; only
		// FreeElement clears it.
		if (!isVisible)
		{
			isVisible = true;
			state = BORN;
		}
	}

	public virtual void OnBecameInvisible()
	{
		// An element that was placed off-screen and never seen is not freed by this check.
		if (isVisible)
		{
			FreeElement();
		}
	}

	public virtual void OnDestroy()
	{
		UnloadInGameAssets();
	}

	public virtual void OnTriggerEnter(Collider other)
	{
		// Setting DEAD at once makes later trigger hits fail the LIVE check, so each pickup scores
		// only once.
		if (state == LIVE)
		{
			int layer = other.gameObject.layer;
			if (layer == StageHandler.PLAYER)
			{
				state = DEAD;
				if (bonusType == TYPE_COIN)
				{
					ScoreHandler.ComputeScore(COIN_SCORE, false, Vector3.zero);
					ScoreHandler.ShowCoins();
					ScoreHandler.coinsCollectedCount++;
					AudioManager.PlaySoundFX(AudioManager.BONUS_COIN);
				}
				else if (bonusType == TYPE_STAR)
				{
					ScoreHandler.ComputeScore(STAR_SCORE, false, Vector3.zero);
					ScoreHandler.ShowCoins();
					ScoreHandler.starsPickedCount++;
					// Besides its score, a star adds 50 to the coin count.
					ScoreHandler.coinsCollectedCount += 50;
					AudioManager.PlaySoundFX(AudioManager.BONUS_STAR);
				}
				else if (bonusType == TYPE_MAGNET)
				{
					ScoreHandler.ComputeScore(MAGNET_SCORE, false, Vector3.zero);
					PlayerHandler.enableMagnet = true;
					AudioManager.PlaySoundFX(AudioManager.BONUS_MAGNET);
				}
			}
			else if (layer == StageHandler.MAGNET_FIELD)
			{
				// Any pickup type records the field, but Update only acts on it for coins.
				subState = REACH_PLAYER;
				magnetTransform = other.gameObject.transform;
			}
		}
	}
}
