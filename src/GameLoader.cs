/*
 * Shows the loading and timer texts, waits 4 seconds, then loads scene 1. The loading text is kept
 * across the load and destroyed once scene 1 arrives.
 */
using System;
using UnityEngine;

[Serializable]
public class GameLoader : MonoBehaviour
{
	public virtual void Start()
	{
		UnityEngine.Object.DontDestroyOnLoad(this.loadingTextMesh.gameObject);
		this.loadingTextMesh.gameObject.SetActive(true);
		this.timerTextMesh.gameObject.SetActive(true);
	}

	public virtual void Update()
	{
		if (this.timer01 >= 0f)
		{
			this.timer01 += Time.deltaTime;
		}
		if (this.timer01 >= 4f)
		{
			// -1 stops the timer, so LoadLevel runs once.
			this.timer01 = -1f;
			Application.LoadLevel(1);
		}
	}

	public virtual void OnLevelWasLoaded(int level)
	{
		if (level == 1)
		{
			this.loadingTextMesh.gameObject.SetActive(false);
			UnityEngine.Object.Destroy(this.loadingTextMesh.gameObject);
		}
	}

	private float timer01;

	public TextMesh loadingTextMesh;

	public TextMesh timerTextMesh;
}
