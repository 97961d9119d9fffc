/*
 * Animates a single text. Fading in shrinks it from scale 5 to 1 while it gains alpha, and fading
 * out shrinks it from 1 to 0; the state passed to Init chooses which. After fading in, the alpha
 * is raised to exactly 1. Then type 0 stops at DONE, while type 1 waits waitTTL seconds and fades
 * out. When the fade-out completes, Clear disables the component and, for type 1, hides the
 * renderer. type and waitTTL are public fields set outside Init.
 */
using UnityEngine;
using System;

[System.Serializable]
public class SimpleTextHandler : MonoBehaviour {
	
	public static int NONE									= -1;
	public static int START_FADE_IN							= 0;
	public static int COMPLETE_FADE_IN						= 1;
	public static int START_FADE_OUT						= 2;
	public static int COMPLETE_FADE_OUT						= 3;
	public static int DONE									= 4;
	
	public int state										= NONE;
	
	public int type											= NONE;
	
	public float waitTTL									= 0;
	
	public Transform textTransform;

	private MeshRenderer textRenderer;
	
	private float acceleration								= 0;
	private float timer										= 0;
	
	public virtual void Awake ()
	{			
		textRenderer										= (MeshRenderer)textTransform.renderer;
	}
	
	/// <summary>
	/// Only START_FADE_IN and START_FADE_OUT set up scale and alpha here. Any other state is stored
	/// as given.
	/// </summary>
	public virtual void  Init (int fadeState)
	{
		enabled												= true;
		
		state												= fadeState;

		if(fadeState == START_FADE_IN)
		{
			acceleration									= 5f;
			
			textTransform.localScale						= new Vector3(5, 5, 5);
			textRenderer.enabled							= true;
			
			textRenderer.material.color						= WithAlpha(textRenderer.material.color, 0);
		}
		else if(fadeState == START_FADE_OUT)
		{
			// Fading out starts at scale 1 and, at 2.5 per second, reaches 0 after 0.4 s.
			acceleration									= 1f;
			
			textTransform.localScale						= new Vector3(1, 1, 1);
		}
	}
	
	public virtual void  Update ()
	{
		float dt											= Time.deltaTime;
		 
		if(dt > 0.0625f)
			dt												= 0.0625f;
			
		if(state == START_FADE_IN)
		{
			// The scale falls by 10 per second from 5, so it reaches 1 after 0.4 s. By then the
			// alpha has gained only about 0.3, and COMPLETE_FADE_IN adds the rest at 4 per second.
			acceleration									-= dt * 10;
				
			textRenderer.material.color						= textRenderer.material.color + new Color(0, 0, 0, dt * 0.75f);
			textTransform.localScale						= new Vector3(acceleration, acceleration, acceleration);
			
			if(textTransform.localScale.x <= 1)
			{
				state										= COMPLETE_FADE_IN;
				textTransform.localScale					= new Vector3(1, 1, 1);
			}
		}
		else if(state == START_FADE_OUT)
		{
			// Fading out changes only the scale and leaves the alpha unchanged.
			acceleration									-= dt * 2.5f;
				
			textTransform.localScale						= new Vector3(acceleration, acceleration, acceleration);
			
			if(textTransform.localScale.x <= 0)
			{
				state										= COMPLETE_FADE_OUT;
				textTransform.localScale					= new Vector3(0, 0, 0);
			}
		}
		
		else if(state == COMPLETE_FADE_IN)
		{			
			if(textRenderer.material.color.a < 1)
			{
				textRenderer.material.color					= textRenderer.material.color + new Color(0, 0, 0, dt * 4);
			}				
			else if(textRenderer.material.color.a != 1)
			{
				textRenderer.material.color					= WithAlpha(textRenderer.material.color, 1);
			}
			
			// The exact test works because an alpha past 1 was set back to 1 on an earlier frame.
			// Types other than 0 and 1 stay in this state.
			if(textRenderer.material.color.a == 1 && type == 0)
			{
				state											= DONE;	
			}
			else if(textRenderer.material.color.a == 1 && type == 1)
			{
				// The hold time counts only after the alpha reaches 1, so type 1 stays fully
				// visible for waitTTL seconds.
				timer											+= dt;
				
				if(timer >= waitTTL)
				{
					timer											= 0;
					acceleration									= 1f;
					
					state											= START_FADE_OUT;
				}
			}
		}
		else if(state == COMPLETE_FADE_OUT)
		{
			// DONE lasts only briefly, because Clear sets NONE straight after.
			state												= DONE;
			
			Clear();
		}
	}
	
    public virtual void Clear ()
	{
		enabled												= false;
		
		state												= NONE;
		
		// For type 0 the renderer stays on, so the text remains on screen after the component is
		// disabled.
		if(type == 1)
		{
			textRenderer.enabled 							= false;
		}
	}
	
    public virtual void OnDisable ()
	{	
		Clear();
	}
	
	/// <summary>
	/// Color is a struct, so changing the parameter's alpha does not affect the caller's value.
	/// </summary>
	private static Color WithAlpha(Color color, float alpha)
	{
		color.a												= alpha;
		
		return color;
	}
}
