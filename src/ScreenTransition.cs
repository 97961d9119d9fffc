/*
 * Slides screenTransform along x between 0 and 1 at a rate given to Init. START_FADE_IN lowers x
 * by accelFactor per second until it reaches 0, and START_FADE_OUT raises it until it reaches 1.
 * Each end is snapped exactly, and each later step takes one frame: the completed state moves to
 * DONE, and DONE calls Clear, which disables the component and sets NONE.
 */
using UnityEngine;
using System;

[System.Serializable]
public class ScreenTransition : MonoBehaviour {

	public static int NONE									= -1;
	public static int START_FADE_IN							= 0;
	public static int START_FADE_IN_TYPE_2					= 1;
	public static int COMPLETE_FADE_IN						= 2;
	public static int START_FADE_OUT						= 3;
	public static int COMPLETE_FADE_OUT						= 4;
	public static int DONE									= 5;
	
	public int state											= NONE;
	
	private float acceleration								= 0;	
	private float accelFactor								= 0;	
	
	public Transform screenTransform;
	
    public virtual void Awake ()
	{

	}			
	
	/// <summary>
	/// startAcc is the x value that movement starts from, because Update writes acceleration
	/// straight into x. startXPos only positions the screen until the first moving frame. For
	/// example, startAcc 1 with accFact 2 slides from 1 to 0 in 0.5 s.
	/// </summary>
	public virtual void  Init (int fadeState, float startAcc, float accFact, float startXPos)
	{
		enabled													= true;
		
		state													= fadeState;
		
		acceleration											= startAcc;
		accelFactor												= accFact;
		
		screenTransform.position								= new Vector3(startXPos, screenTransform.position.y, screenTransform.position.z);
	}
	
	public virtual void  Update ()
	{
		float dt												= Time.deltaTime;
		 
		// The cap of 1/16 s limits how far a single slow frame can move the screen.
		if(dt > 0.0625f)
			dt													= 0.0625f;
		
		if(state == START_FADE_IN)
		{
			acceleration										-= dt * accelFactor;
			
			screenTransform.position							= new Vector3(acceleration, screenTransform.position.y, screenTransform.position.z);
			
			// Snapping x to 0 removes any overshoot from the last step.
			if(screenTransform.position.x <= 0)
			{
				state											= COMPLETE_FADE_IN;
				screenTransform.position						= new Vector3(0, screenTransform.position.y, screenTransform.position.z);
			}
		}
		else if(state == START_FADE_OUT)
		{
			acceleration										+= dt * accelFactor;
			
			screenTransform.position							= new Vector3(acceleration, screenTransform.position.y, screenTransform.position.z);
			
			// When moving the other way, x is clamped to exactly 1 in the same manner.
			if(screenTransform.position.x >= 1)
			{
				state											= COMPLETE_FADE_IN;
				screenTransform.position						= new Vector3(1, screenTransform.position.y, screenTransform.position.z);
			}
		}
		
		else if(state == COMPLETE_FADE_IN || state == COMPLETE_FADE_OUT)
			state												= DONE;
		else if(state == DONE)
			Clear();
	}
	
    public virtual void Clear ()
	{
		enabled													= false;
		
		// Clear leaves the transform where it is and only stops the updates.
		state													= NONE;
	}
	
    public virtual void OnDisable ()
	{
		Clear();
	}
}
