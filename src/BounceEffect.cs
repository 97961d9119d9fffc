/*
 * Scales an object with a decaying bounce over one second, then restores its default scale and
 * disables the component. Awake records the default scale. Init enables the component and restarts
 * the bounce, and Start calls Init only when useStart is set. Update runs Bounce until it reports
 * the end, then calls Clear.
 */
using UnityEngine;

public class BounceEffect : MonoBehaviour
{
	public int BOUNCE;

	public float MAX_SCALE;

	private float P1_BOUNCE;

	private float P2_BOUNCE;

	public bool useStart;

	private int state;

	private float t;

	private Vector3 tmpVec;

	private Vector3 defaultScale;

	private Transform objectTransform;

	public BounceEffect()
	{
		state = -1;
		tmpVec = Vector3.zero;
		defaultScale = Vector3.zero;
		BOUNCE = 2;
		MAX_SCALE = 4;
		// P1_BOUNCE is pi times BOUNCE, so the cosine completes BOUNCE half-cycles while t runs
		// from 0 to 1.
		P1_BOUNCE = 3.1415927f * BOUNCE;
		P2_BOUNCE = 4.712389f;
	}

	public virtual void Awake()
	{
		objectTransform = transform;
		defaultScale = objectTransform.localScale;
	}

	public virtual void Start()
	{
		if (useStart)
		{
			Init(BOUNCE, MAX_SCALE);
		}
	}

	public virtual void Init(int bounce, float maxScale)
	{
		enabled = true;
		state = 0;
		t = 0;
		tmpVec = Vector3.zero;
		BOUNCE = bounce;
		MAX_SCALE = maxScale;
		P1_BOUNCE = 3.1415927f * BOUNCE;
		objectTransform.localScale = defaultScale;
	}

	public virtual void Init(int bounce, float maxScale, Vector3 pos)
	{
		float x = pos.x;
		Vector3 position = objectTransform.position;
		position.x = x;
		objectTransform.position = position;
		Init(bounce, maxScale);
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
		if (state == 0)
		{
			if (Bounce(dt))
			{
				state = 1;
			}
		}
		else if (state == 1)
		{
			Clear();
		}
	}

	private bool Bounce(float dt)
	{
		t += dt;
		bool result;
		if (!(t >= 1))
		{
			// The amplitude MAX_SCALE * (1 - t) falls linearly to 0, and taking the absolute value
			// makes every lobe enlarge the object; with the defaults the amplitude at t = 0.5 is 4
			// * 0.5 = 2.
			float scale = Mathf.Cos(P1_BOUNCE * t + P2_BOUNCE) * (MAX_SCALE * (1 - t));
			if (!(scale >= 0))
			{
				scale = -scale;
			}
			// x and y both use the default x plus the bounce, while z keeps its default.
			scale += defaultScale.x;
			tmpVec.x = scale;
			tmpVec.y = scale;
			tmpVec.z = defaultScale.z;
			objectTransform.localScale = tmpVec;
			result = false;
		}
		else
		{
			// At t of 1 or more, the object snaps back to its default scale and the bounce reports
			// that it is done.
			t = 0;
			tmpVec.x = defaultScale.x;
			tmpVec.y = defaultScale.y;
			tmpVec.z = defaultScale.z;
			objectTransform.localScale = tmpVec;
			result = true;
		}
		return result;
	}

	/// <summary>
	/// State 2 matches no branch in Update, so the effect stays idle until Init is called again.
	/// </summary>
	public virtual void Clear()
	{
		enabled = false;
		state = 2;
	}

	public virtual void OnDisable()
	{
		Clear();
	}
}
