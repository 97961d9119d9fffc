// Stand-in for the AppFlood ad plugin (full-screen ads).
// No ad network is reachable here: a preload never loads, so the game's "loaded" method
// (the only callback it names) is never called, and showing shows nothing.
public static class AppFlood
{
	public const int AD_FULLSCREEN = 1;

	public static void Preload(int adType, string objectName, string loadedMethod)
	{
	}

	public static void ShowFullScreen()
	{
	}
}
