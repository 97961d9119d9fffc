// Test-facing reset for the plugin stand-ins (not part of any plugin): puts every plugin's
// static state back to its first value, clearing the events the game registered.
public static class PluginState
{
	public static void Reset()
	{
		ChartBoostAndroidManager.Reset();
		EtceteraAndroidManager.Reset();
		EtceteraAndroid.Reset();
		AdMobAndroid.Reset();
		AdColony.Reset();
		AppFlood.Reset();
		TapjoyPlugin.Reset();
		GoogleIABManager.Reset();
		GoogleIAB.Reset();
		GPGManager.Reset();
		PlayGameServices.Reset();
	}
}
