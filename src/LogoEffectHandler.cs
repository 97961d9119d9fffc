/*
 * Plays a one-second, fading bounce on an object's x and y scale, then restores the scale recorded
 * in Awake. Init enables the component and sets state 0. Update, which does nothing while
 * LoopHandler.gameInPause is set, calls Bounce each frame until it reports that it has finished.
 * On the next frame it calls Clear, which disables the component and resets the scale.
 */
using UnityEngine;
using System;

[System.Serializable]
public class LogoEffectHandler : MonoBehaviour {
	
	private int state										= -1;
	
	public static int BOUNCE								= 2;
	public static float MAX_SCALE							= 10.5f;
	public static float P1_BOUNCE							= (Mathf.PI * BOUNCE);
	public static float P2_BOUNCE							= (1.5f * Mathf.PI);
	
	private float t											= 0;
	
	private Vector3 tmpVec									= Vector3.zero;
	private Vector3 defaultScale							= Vector3.zero;
	
	private Transform objectTransform;
	
	public virtual void Awake()
	{
		objectTransform 									= transform;	
		
		defaultScale										= objectTransform.localScale;
	}
	
	public virtual void Init()
	{
		enabled												= true;
		
		state												= 0;
	}
	
	public virtual void  Update ()
	{
		if(LoopHandler.gameInPause)
			return;		
		
		float dt											= Time.deltaTime; 
				
        // Capping the frame time keeps one slow frame from cutting the one-second bounce short.
        if(dt > 0.0625f)
            dt = 0.0625f;
		
		if(state == 0)
		{
			if(Bounce (dt))
				state = 1;
		}
		else if(state == 1)
			Clear();
	}
	
	private bool Bounce(float dt)
	{		
		t += dt;		
		
		if(t < 1)
		{
			// The scale is |cos(2πt + 1.5π)| × 10.5 × (1 − t) added to the default x scale, so it
			// starts at the default and gives four shrinking bumps. For example, at t = 0.125 this
			// gives cos(1.75π) ≈ 0.707, times 9.1875 ≈ 6.5, plus the default.
			float x												= P1_BOUNCE * t;
			float y												= P2_BOUNCE;
			
			float currentScale									= Mathf.Cos(x + y) * (MAX_SCALE * (1 - t));
			
			if(currentScale < 0)
				currentScale										= -currentScale;

			currentScale										= currentScale + defaultScale.x;
			
			// The y scale is set from the default x scale too, so a non-square default scale is
			// replaced by a square one while the bounce runs.
			tmpVec.x											= currentScale;
			tmpVec.y											= currentScale;
			tmpVec.z											= defaultScale.z;
	
			objectTransform.localScale							= tmpVec;
			
			return false;
		}
		else
		{
			// Resetting t lets a later Init replay the bounce from the start.
			t													= 0;
			
			tmpVec.x											= defaultScale.x;
			tmpVec.y											= defaultScale.y;
			tmpVec.z											= defaultScale.z;
	
			objectTransform.localScale							= tmpVec;
					
			return true;
		}
	}
	
	public virtual void Clear()
	{
		enabled													= false;
		
		// State 2 matches neither branch in Update, so the component stays idle even if it is
		// re-enabled without Init.
		state													= 2;
		
		t														= 0;
		objectTransform.localScale								= defaultScale;
	}
	
	public virtual void OnDisable()
	{
		Clear();
	}
}
