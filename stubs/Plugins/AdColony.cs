// Stand-in for the AdColony video ad plugin (rewarded video offers).
// No ad network is reachable here: a video offer reports at once that no video was watched.
using System;

public static class AdColony
{
	// Callbacks the game assigns: result (success, currency name, amount), video started, finished.
	public static Action<bool, string, int> OnV4VCResult;
	public static Action OnVideoStarted;
	public static Action OnVideoFinished;

	// Test-facing record: how often a video offer was asked for since the last reset.
	public static int offersRequested;

	public static void Configure(string appVersion, string appId, params string[] zoneIds)
	{
	}

	public static void OfferV4VC(bool showPopup)
	{
		offersRequested++;
		if (OnV4VCResult != null)
			OnV4VCResult(false, string.Empty, 0);
	}

	internal static void Reset()
	{
		OnV4VCResult = null;
		OnVideoStarted = null;
		OnVideoFinished = null;
		offersRequested = 0;
	}
}
