/*
 * Animates two TextMesh messages one after the other. Each message shrinks from scale 2 to 1 while
 * its alpha rises, holds for 1.5 s, then grows back to 2 while fading. InitAdvanced sets the texts
 * and colours and then calls Init, which zeroes both alphas, sets both scales to 2 and starts with
 * message one. For TYPE_NOTIFY_02, message two plays only if ElementsGenerator.currentBiker is not
 * BIKER_NONE and still matches the value cached by Init, or if message two has already begun to
 * show. Message two starts scaling in while message one is still fading out, and Update does
 * nothing during LoopHandler.gameInPause.
 */
using UnityEngine;
using System;

[System.Serializable]
public class Simple2TextHandler : MonoBehaviour {
	
	public static int NONE									= -1;
	public static int MSG01_FADE_IN							= 0;
	public static int MSG01_FADE_WAIT						= 1;
	public static int MSG01_FADE_OUT						= 2;
	public static int MSG02_FADE_IN							= 3;
	public static int MSG02_FADE_WAIT						= 4;
	public static int MSG02_FADE_OUT						= 5;
	public static int DONE									= 6;
	
	public static int TYPE_NOTIFY_01						= 0;
	public static int TYPE_NOTIFY_02						= 1;
	
	public int state										= NONE;
	private int type										= NONE;
	
	private float fadeWaitTimer								= 0;
	
	public TextMesh textMsg01, textMsg02;
	
	public Transform textMsg01Transform, textMsg02Transform;
	
	private MeshRenderer textMsg01Renderer, textMsg02Renderer;
	
	private float acceleration								= 0;
		
	/// <summary>
	/// This value is cached only for TYPE_NOTIFY_02. Other types keep whatever value was stored
	/// before, which is NONE at first.
	/// </summary>
	private int cacheCurrentBiker							= NONE;
	
	public virtual void Awake ()
	{
		textMsg01Renderer									= (MeshRenderer)textMsg01Transform.renderer;
		textMsg02Renderer 									= (MeshRenderer)textMsg02Transform.renderer;
	}
	
	public virtual void Init (int ty)
	{
		enabled												= true;
		
		state												= MSG01_FADE_IN;
		type												= ty;
		
		fadeWaitTimer										= 0;
		
		// acceleration holds the scale of whichever message is moving, so it starts at 2 to match
		// the reset scale.
		acceleration										= 2f;
		
		if(type == TYPE_NOTIFY_02)
			cacheCurrentBiker									= ElementsGenerator.currentBiker;
	
		textMsg01Renderer.gameObject.SetActive(true);
		textMsg01Renderer.enabled							= true;
	
		// Only the alpha is zeroed, so the RGB set by InitAdvanced is kept.
		textMsg01Renderer.material.color					= WithAlpha(textMsg01Renderer.material.color, 0);
		textMsg01Transform.localScale						= new Vector3(2, 2, 2);
		
		textMsg02Renderer.gameObject.SetActive(true);
		textMsg02Renderer.enabled							= true;
		
		textMsg02Renderer.material.color					= WithAlpha(textMsg02Renderer.material.color, 0);
		textMsg02Transform.localScale						= new Vector3(2, 2, 2);
	}
	
	public virtual void InitAdvanced(int ty, string msgText01, string msgText02, Color msgColor01, Color msgColor02)
	{
		textMsg01.text 										= msgText01;
		textMsg02.text										= msgText02;

		// The colours are set before Init because Init changes only their alpha.
		textMsg01Renderer.material.color					= msgColor01;
		textMsg02Renderer.material.color					= msgColor02;
		
		Init(ty);
	}
	
	public virtual void  Update ()
	{	
		if(LoopHandler.gameInPause)
			return;
		
		float dt											= Time.deltaTime;
		 
		if(dt > 0.0625f)
			dt												= 0.0625f;
			
		if(state == MSG01_FADE_IN)
		{
			// The scale falls by 6 per second, so it goes from 2 to 1 in about 0.167 s. Alpha
			// gains only about the same amount in that time, and the wait state keeps raising it.
			acceleration									-= dt * 6;
				
			textMsg01Renderer.material.color				= textMsg01Renderer.material.color + new Color(0, 0, 0, dt);
			textMsg01Transform.localScale					= new Vector3(acceleration, acceleration, acceleration);
			
			if(textMsg01Transform.localScale.x <= 1)
			{
				state										= MSG01_FADE_WAIT;
				textMsg01Transform.localScale				= new Vector3(1, 1, 1);
			}
		}
		else if(state == MSG01_FADE_WAIT)
		{
			fadeWaitTimer									+= dt;
			
			// The timer is checked before the alpha top-up, and the top-up keeps rising throughout
			// the 1.5 s hold.
			if(fadeWaitTimer >= 1.5f)
			{
				state										= MSG01_FADE_OUT;
				fadeWaitTimer								= 0;
				
				// The reset to 2 is the starting scale for message two, which begins scaling in
				// during message one's fade-out.
				acceleration								= 2f;
			}
			
			if(textMsg01Renderer.material.color.a < 1)
			{
				textMsg01Renderer.material.color			= textMsg01Renderer.material.color + new Color(0, 0, 0, dt);
			}				
			else if(textMsg01Renderer.material.color.a != 1)
			{
				textMsg01Renderer.material.color			= WithAlpha(textMsg01Renderer.material.color, 1);
			}
		}
		else if(state == MSG01_FADE_OUT)
		{
			// Alpha drops by 3 per second while the scale grows by 3 per second, so going from 1
			// back to 2 takes about 0.33 s.
			textMsg01Renderer.material.color				= textMsg01Renderer.material.color - new Color(0,0,0, dt * 3);
			textMsg01Transform.localScale					= textMsg01Transform.localScale + new Vector3(dt * 3, dt * 3, dt * 3);
                         
			if(textMsg01Transform.localScale.x >= 2)
			{
				// Any type other than TYPE_NOTIFY_01 ends at DONE when the biker is none or has
				// changed and message two is still invisible. Otherwise MSG02_FADE_IN takes over
				// from the scaling already under way.
				if(type != TYPE_NOTIFY_01 && 
					(ElementsGenerator.currentBiker == ElementsGenerator.BIKER_NONE ||
					cacheCurrentBiker != ElementsGenerator.currentBiker) && textMsg02Renderer.material.color.a == 0)
						state									= DONE;
				else
					state									= MSG02_FADE_IN;	
				
				textMsg01Renderer.material.color			= WithAlpha(textMsg01Renderer.material.color, 0);
				textMsg01Transform.localScale				= new Vector3(2, 2, 2);
			}
			
			// This condition is the exact opposite of the DONE test above. Once message two's
			// alpha rises above 0, it keeps going even if the biker changes.
			if(type == TYPE_NOTIFY_01 || 
					(ElementsGenerator.currentBiker != ElementsGenerator.BIKER_NONE &&
					cacheCurrentBiker == ElementsGenerator.currentBiker) || textMsg02Renderer.material.color.a != 0)
			{
				// Message two shrinks by 3 per second from 2, taking about 0.33 s, which is about
				// as long as message one takes to grow. When it reaches 1 early, its alpha and
				// scale are fixed at 1.
				acceleration								-= dt * 3;
				
				textMsg02Renderer.material.color			= textMsg02Renderer.material.color + new Color(0, 0, 0, dt);
				textMsg02Transform.localScale				= new Vector3(acceleration, acceleration, acceleration);
				
				if(textMsg02Transform.localScale.x <= 1)
				{
					textMsg02Renderer.material.color		= WithAlpha(textMsg02Renderer.material.color, 1);
					textMsg02Transform.localScale			= new Vector3(1, 1, 1);
				}
			}
		}
		else if(state == MSG02_FADE_IN)
		{
			// When message two already scaled in during message one's fade-out, acceleration is at
			// or below 1, so this state usually ends on its first frame.
			acceleration									-= dt * 3;
			
			textMsg02Renderer.material.color				= textMsg02Renderer.material.color + new Color(0, 0, 0, dt);
			textMsg02Transform.localScale					= new Vector3(acceleration, acceleration, acceleration);
			
			if(textMsg02Transform.localScale.x <= 1)
			{
				state											= MSG02_FADE_WAIT;
				textMsg02Transform.localScale					= new Vector3(1, 1, 1);
			}
		}
		else if(state == MSG02_FADE_WAIT)
		{
			fadeWaitTimer									+= dt;
			
			if(fadeWaitTimer >= 1.5f)
			{
				state											= MSG02_FADE_OUT;
				fadeWaitTimer									= 0;
				
				acceleration									= 2f;
			}
			
			if(textMsg02Renderer.material.color.a < 1)
			{
				textMsg02Renderer.material.color				= textMsg02Renderer.material.color + new Color(0, 0, 0, dt);
			}				
			else if(textMsg02Renderer.material.color.a != 1)
			{
				textMsg02Renderer.material.color				= WithAlpha(textMsg02Renderer.material.color, 1);
			}
		}
		else if(state == MSG02_FADE_OUT)
		{
			textMsg02Renderer.material.color				= textMsg02Renderer.material.color - new Color(0,0,0, dt * 3);
			textMsg02Transform.localScale					= textMsg02Transform.localScale + new Vector3(dt * 3, dt * 3, dt * 3);
                         
			if(textMsg02Transform.localScale.x >= 2)
			{
				state											= DONE;
				
				// The alpha and scale are reset so that the next Init starts from a hidden,
				// full-size message.
				textMsg02Renderer.material.color			= WithAlpha(textMsg02Renderer.material.color, 0);
				textMsg02Transform.localScale				= new Vector3(2, 2, 2);
			}
		}
	}
	
    public virtual void Clear ()
	{		
		enabled												= false;
		
		state												= NONE;
		
		// Clear deactivates both text objects, and Init activates them again.
		textMsg01Renderer.gameObject.SetActive(false);
		textMsg01Renderer.enabled	 						= false;
		
		textMsg02Renderer.gameObject.SetActive(false);
		textMsg02Renderer.enabled	 						= false;
	}
	
    public virtual void OnDisable ()
	{	
		Clear();
	}
	
	/// <summary>
	/// Color is a struct, so the parameter is a copy and the caller's value is not changed.
	/// </summary>
	private static Color WithAlpha(Color color, float alpha)
	{
		color.a												= alpha;
		
		return color;
	}
}
