/*
 * Opens the given store address through the engine's URL handler.
 */
using UnityEngine;

public static class AndroidStoreFacade
{
	public static void OpenAndroidStore(string url)
	{
		Application.OpenURL(url);
	}
}
