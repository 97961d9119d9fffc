/*
 * Slides a crashed rider's ragdoll along the z axis each frame until it stops. A player ragdoll
 * uses the player's last speed, which fades to zero after RAGDOLL_TTL, and it drifts sideways
 * after a border death. A rival ragdoll uses a speed copied at start and slows at a fixed rate.
 * Both are held at a height of at least 0.5, and a rival is removed once it leaves the view after
 * having been seen.
 */
using UnityEngine;

public class RagdollHandler : MonoBehaviour {
	
	public bool isVisible;
	
	public static int TYPE_PLAYER = 1;
	public static int TYPE_RIVAL = 2;
	
	public static float RAGDOLL_TTL = 1.5f;
	
	public int type;
		
	private float speed;
	private float acc = 1;
	private float ragdollTimer;
	private Transform objectTransform;
	
	// Use this for initialization
	public virtual void Start () {
		objectTransform = transform;
		// Speed is sampled once here, so later changes to BikersHandler.currentSpeed do not affect
		// this ragdoll.
		speed = BikersHandler.currentSpeed;
	}
	
	// Update is called once per frame
	public virtual void Update () {
		
		if(LoopHandler.gameInPause)
			return;
		
		float dTime = Time.deltaTime;
		// Caps the step at 0.0625 s so that one long frame cannot move the ragdoll far in a single
		// jump.
		if(dTime > 0.0625f)
			dTime = 0.0625f;
		
		float newZPos;
		float tmpSpeed = 0;
		if(type == TYPE_PLAYER) {
			ragdollTimer+= dTime;
			if(ragdollTimer >= RAGDOLL_TTL)
				acc = Mathf.Clamp(acc - dTime, 0, 1);
			tmpSpeed = PlayerHandler.lastSpeed * acc * dTime;
			newZPos = objectTransform.position.z - tmpSpeed;
			Vector3 tmpVector3 = objectTransform.position;
			tmpVector3.z = newZPos;
			objectTransform.position = tmpVector3;
			if(PlayerHandler.causeOfDeath == PlayerHandler.BORDER_RIGHT) {
				float newXPos = objectTransform.position.x + (tmpSpeed * .1f);
				Vector3 tmpV = objectTransform.position;
				tmpV.x = newXPos;
				objectTransform.position = tmpV;
			} else if(PlayerHandler.causeOfDeath == PlayerHandler.BORDER_LEFT) {
				float newXPos = objectTransform.position.x - (tmpSpeed * .1f);
				Vector3 tmpV = objectTransform.position;
				tmpV.x = newXPos;
				objectTransform.position = tmpV;
			}
			//y
			if(objectTransform.position.y < .5f) {
				float newYPos = .5f;
				Vector3 tmpV = objectTransform.position;
				tmpV.y = newYPos;
				objectTransform.position = tmpV;
			}
		
		} else if(type == TYPE_RIVAL) {
			tmpSpeed = speed * dTime;
			newZPos = objectTransform.position.z - tmpSpeed;
			Vector3 tmpVector3 = objectTransform.position;
			tmpVector3.z = newZPos;
			objectTransform.position = tmpVector3;
			//y
			if(objectTransform.position.y < .5f) {
				float newYPos = .5f;
				Vector3 tmpV = objectTransform.position;
				tmpV.y = newYPos;
				objectTransform.position = tmpV;
			}
			// Slows by 20 units per second. The upper bound is the current speed, so the speed
			// only falls: from 60 it reaches 0 in 3 s.
			speed = Mathf.Clamp(speed - 20 * dTime, 0, speed);
		}
	}
	
	public virtual void OnBecameVisible () {
		if((isVisible == false) && (type == TYPE_RIVAL)) {
			isVisible = true;
		}
	}
	
	public virtual void OnBecameInvisible () {
		if(isVisible && (type == TYPE_RIVAL)) {
			// Only rivals that were already seen are destroyed, so one created off screen survives
			// until it first appears.
			Destroy(gameObject);
		}
	}
	
}
