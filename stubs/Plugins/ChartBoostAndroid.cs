// Stand-in for the ChartBoost Android ad plugin (interstitials and "more apps" page).
// No ad network is reachable here: every cache request reports that it failed to load.
using System;

public static class ChartBoostAndroidManager
{
	public static Action<string> didCacheInterstitialEvent;
	public static Action<string> didFailToLoadInterstitialEvent;
	public static Action didCacheMoreAppsEvent;
	public static Action didFailToLoadMoreAppsEvent;

	internal static void Reset()
	{
		didCacheInterstitialEvent = null;
		didFailToLoadInterstitialEvent = null;
		didCacheMoreAppsEvent = null;
		didFailToLoadMoreAppsEvent = null;
	}
}

public static class ChartBoostAndroid
{
	public static void init(string appId, string appSignature)
	{
	}

	public static bool hasCachedInterstitial(string location)
	{
		return false;
	}

	public static void cacheInterstitial(string location)
	{
		if (ChartBoostAndroidManager.didFailToLoadInterstitialEvent != null)
			ChartBoostAndroidManager.didFailToLoadInterstitialEvent(location);
	}

	public static void showInterstitial(string location)
	{
	}

	public static bool hasCachedMoreApps()
	{
		return false;
	}

	public static void cacheMoreApps()
	{
		if (ChartBoostAndroidManager.didFailToLoadMoreAppsEvent != null)
			ChartBoostAndroidManager.didFailToLoadMoreAppsEvent();
	}

	public static void showMoreApps()
	{
	}
}
