/*
 * Flashes a button's material from its base colour to the pressed colour, holds it, then puts the
 * base colour back. Init enables the component, plays a sound chosen by sfxType and starts the
 * PRESSED phase. Update blends the colour in PRESSED, then moves to WAITING, and finally calls
 * Clear, which disables the component and resets the colour. Disabling the component by any route
 * also runs Clear.
 */
using UnityEngine;
using System;

[System.Serializable]
public class ButtonStandardHandler : MonoBehaviour {
	
	public static int RELEASED							= 0;
	public static int WAITING							= -1;
	public static int PRESSED							= 1;

	public static float CHANGECOLOR_TIMER_TTL 			= .2f;
	
	public int state									= RELEASED;
	
	private float changeColorTimer						= 0;
	
	public Color pressedColor							= Color.cyan;
	public Color baseColor								= Color.white;
	
	private MeshRenderer buttonRenderer;
	
	public virtual void  Awake ()
	{
		buttonRenderer										= (MeshRenderer) renderer;
		// The inspector value of baseColor is replaced by the material's current colour, so only
		// pressedColor keeps its configured value.
		baseColor											= buttonRenderer.material.color;
	}
	
	// Use this for initialization
    public virtual void Init(int sfxType)
	{
		enabled												= true;
		
		state												= PRESSED;
		changeColorTimer									= 0;	
		
		buttonRenderer.material.color 						= baseColor;
		
		// Any sfxType other than 0 or 1 plays no sound.
		if(sfxType == 0)
			AudioManager.PlaySoundFX(AudioManager.UI_BUTTON_PRESSED);
		else if(sfxType == 1)
			AudioManager.PlaySoundFX(AudioManager.UI_TOUCH_TO_START);
	}

	// Update is called once per frame
    public virtual void Update ()
	{
		float dt											= Time.deltaTime; 
				
        // Frame time is capped at 1/16 s so that a long frame cannot skip most of the animation.
        if(dt > 0.0625f)
            dt = 0.0625f;
		
		if(state == PRESSED)
		{
			// The blend runs four times faster than real time, so it reaches 1 after 0.25 s.
			// Color.Lerp clamps its factor, so larger timer values keep the pressed colour.
			changeColorTimer								+= dt * 4;
			
			buttonRenderer.material.color 					= Color.Lerp(baseColor, pressedColor, changeColorTimer);
			
			// Unity's Color equality is approximate, so this check passes once the clamped blend
			// has reached the pressed colour.
			if(buttonRenderer.material.color == pressedColor)
			{
				state											= WAITING;
				changeColorTimer								= 0;
			}
		}
		else if(state == WAITING)
		{
			changeColorTimer								+= dt;
			
			// The timer restarts when the pressed colour is reached, so the colour is held for 0.4 s.
			if(changeColorTimer >= CHANGECOLOR_TIMER_TTL * 2)
				Clear();
		}
	}

    public virtual void Clear()
	{
		enabled												= false;
		
		state												= RELEASED;
		changeColorTimer									= 0;
		
		buttonRenderer.material.color 						= baseColor;
	}
	
    public virtual void OnDisable()
    {
		Clear();
    }
}
