// Stand-in for the AppFlood ad plugin (full-screen ads).
// No ad network is reachable here: a preload never loads, so the game's "loaded" method
// (the only callback it names) is never called, and showing shows nothing.
public static class AppFlood
{
	public const int AD_FULLSCREEN = 1;

	// Test-facing record: how often a full-screen ad was asked for since the last reset.
	public static int preloadsRequested;

	public static void Preload(int adType, string objectName, string loadedMethod)
	{
		preloadsRequested++;
	}

	public static void ShowFullScreen()
	{
	}

	internal static void Reset()
	{
		preloadsRequested = 0;
	}
}
