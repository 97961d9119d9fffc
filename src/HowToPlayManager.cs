/*
 * Shows tutorial panels one at a time, driven by the shared LoopHandler.howToTextsNeededList,
 * whose entries are tested for the values 0, 1 and 2. Awake scales every panel to the device
 * aspect ratio. LoadInGameAssets and UnloadInGameAssets fill and empty the textures of the panel
 * renderers. Init shows the first panel whose entry is 1. Clear changes that entry to 2, saves it
 * to PlayerPrefs and hides the panel. It then reports whether any entry is still 0 or 1, and when
 * none is, it switches the tutorial off.
 */
using UnityEngine;
using System;

[System.Serializable]
public class HowToPlayManager : MonoBehaviour {

	public int currentHowToID;
	
	public Transform[] howToTransformList;
	public MeshRenderer[] bgRendererList;
	
	public MeshRenderer element01Renderer, element02Renderer, element03Renderer, element04Renderer, element05Renderer;
	public MeshRenderer element06Renderer, element07Renderer;
	
	/// <summary>
	/// A value of -1 means no panel is showing, and Clear skips its update step in that case.
	/// </summary>
	public HowToPlayManager()
	{
		currentHowToID											= -1;
	}
	
	public virtual void Awake()
	{
		// The height-to-width ratio is divided by 2/3, which is the same as multiplying it by 1.5.
		// For example, a ratio of 0.75 gives 1.125 before the aspect correction below.
		float howToFactScaleX									= LoopHandler.yHeight / LoopHandler.xWidth;
		float howToFactScaleY									= howToFactScaleX / (2f / 3f);
		
		// Each known aspect ratio shrinks the scale a little, and any ratio not listed keeps a
		// multiplier of 1. For example, on SCREEN_AR_4_3 the value 1.125 becomes 1.0125.
		float miscFort01										= 1;
		
		if(LoopHandler.deviceScreenAR == LoopHandler.SCREEN_AR_3_2)
			miscFort01											= 1f;
		else if(LoopHandler.deviceScreenAR == LoopHandler.SCREEN_AR_4_3)
			miscFort01											= 0.9f;
		else if(LoopHandler.deviceScreenAR == LoopHandler.SCREEN_AR_16_10)
			miscFort01											= 0.97f;
		else if(LoopHandler.deviceScreenAR == LoopHandler.SCREEN_AR_5_3)
			miscFort01											= 0.95f;
		else if(LoopHandler.deviceScreenAR == LoopHandler.SCREEN_AR_5_3_B)
			miscFort01											= 0.945f;
		else if(LoopHandler.deviceScreenAR == LoopHandler.SCREEN_AR_16_9)
			miscFort01											= 0.935f;
		
		howToFactScaleY											= howToFactScaleY * miscFort01;
		
		foreach(Transform howToTransform in howToTransformList)
		{
			howToTransform.localScale							= new Vector3(1 * howToFactScaleY, 1 * howToFactScaleY, 1 * howToFactScaleY);	
		}
	}
	
	public virtual void LoadInGameAssets()
	{
        // Looks for any panel whose entry is 0. Entries of 1 do not count here.
        int i                                                   = 0;
        bool found                                              = false;
     
        for(i = 0; i < LoopHandler.howToTextsNeededList.Length; i++)
        {
            if(LoopHandler.howToTextsNeededList[i] == 0)
            {
                found = true;
                break;
            }
        }
        
		// Textures load only when the tutorial is enabled and at least one entry is 0.
		if(LoopHandler.enableHowToPlay == 1)
		{
			if(found)
			{
				element01Renderer.material.mainTexture				= (Texture)Resources.Load("Textures/UserInterface/BeerSprite");
				element02Renderer.material.mainTexture				= (Texture)Resources.Load("Textures/UserInterface/CoinSprite");
				element03Renderer.material.mainTexture				= (Texture)Resources.Load("Textures/UserInterface/StarSprite");
				element04Renderer.material.mainTexture				= (Texture)Resources.Load("Textures/UserInterface/MagnetSprite");
				// The fifth element reuses the second element's texture rather than loading a
				// separate one.
				element05Renderer.material.mainTexture				= element02Renderer.material.mainTexture;
				element06Renderer.material.mainTexture 				= (Texture)Resources.Load("Textures/UserInterface/PlayerLife");
				element07Renderer.material.mainTexture 				= (Texture)Resources.Load("Textures/UserInterface/NoCop");
				
				Texture2D bgTexture									= (Texture2D)Resources.Load("Textures/UserInterface/stat_window_1024");
				
				foreach(MeshRenderer bgRenderer in bgRendererList)
					bgRenderer.material.mainTexture 				= bgTexture;
			}
		}
	}
	
	/// <summary>
	/// Dropping the texture references allows them to be unloaded; this is done whenever the
	/// panels hold them, also after the last panel has switched the tutorial off during a run.
	/// </summary>
	public virtual void  UnloadInGameAssets ()
	{
		// Only element01 is tested, because LoadInGameAssets fills all the renderers together.
		if(element01Renderer.material.mainTexture != null)
		{
			element01Renderer.material.mainTexture					= null;
			element02Renderer.material.mainTexture					= null;
			element03Renderer.material.mainTexture					= null;
			element04Renderer.material.mainTexture					= null;
			element05Renderer.material.mainTexture					= null;
			element06Renderer.material.mainTexture 					= null;
			element07Renderer.material.mainTexture 					= null;
		
			foreach(MeshRenderer bgRenderer in bgRendererList)
				bgRenderer.material.mainTexture 					= null;
		}
	}
	
	public virtual void Init()
	{
		// Only the first entry equal to 1 is shown. If there is none, currentHowToID stays where
		// it was, which is -1 after a Clear.
		for(int i = 0; i < LoopHandler.howToTextsNeededList.Length; i++)
		{
			if(LoopHandler.howToTextsNeededList[i] == 1)//not
			{
				// The loop indexes howToTransformList with the status list's index, so that array
				// must be at least as long as the status list.
				howToTransformList[i].gameObject.SetActive(true);
				
				currentHowToID										= i;
				
				break;
			}
		}
	}
	
	public virtual bool Clear()
	{
		if(currentHowToID != -1)
		{
			// The panel is changed only if its entry is still 1, so a repeated Clear does nothing
			// here.
			if(LoopHandler.howToTextsNeededList[currentHowToID] == 1)//not
			{
				LoopHandler.howToTextsNeededList[currentHowToID]		= 2;//seen
				
				// The key is built from the panel index; for example, panel 2 is saved as
				// "howTo2-show" with the value 2.
				PlayerPrefs.SetInt("howTo" + currentHowToID + "-show", LoopHandler.howToTextsNeededList[currentHowToID]);
				
				howToTransformList[currentHowToID].gameObject.SetActive(false);
				
				currentHowToID 										= -1;	
			}
		}
		
		bool returnValue										= true;
		
		// An entry of 1 ends the scan and requests a pause. An entry of 0 only makes the result
		// false, and the scan goes on, so a later 1 can still set the pause flag. For example,
		// [2,0,1] returns false and sets the flag, [2,2,0] returns false without it, and [2,2,2]
		// returns true.
		for(int i = 0; i < LoopHandler.howToTextsNeededList.Length; i++)
		{
			if(LoopHandler.howToTextsNeededList[i] == 1)//not
			{
				returnValue											= false;
				
				LoopHandler.needHowToPlayPause						= true;
				
				break;
			}
			else if(LoopHandler.howToTextsNeededList[i] == 0)
			{
				returnValue											= false;	
			}
		}
		
		// Once every panel is seen, the tutorial is turned off and that is saved, so
		// LoadInGameAssets stops acting.
		if(returnValue)
		{
			LoopHandler.enableHowToPlay = 0;
			
			PlayerPrefs.SetInt("howToOn", LoopHandler.enableHowToPlay);
		}
		
		return returnValue;
	}
}
