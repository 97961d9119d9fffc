// Stand-in for the Tapjoy plugin (coin balance and full-screen offers).
// Results come back as messages by name to the object the game handed (SetCallbackHandler).
// By default the service is not reachable: connect fails, points fail to load. A test's own
// call (MakeReachableForTest) gives it a points balance, which Award/Spend then change.
// It never has a full-screen ad to show.
using UnityEngine;

public static class TapjoyPlugin
{
	public static bool reachable;
	public static int pointsBalance;
	public static string callbackObjectName;

	// Test-facing: the service answers, holding the given balance.
	public static void MakeReachableForTest(int balance)
	{
		reachable = true;
		pointsBalance = balance;
	}

	public static void SetCallbackHandler(string objectName)
	{
		callbackObjectName = objectName;
	}

	public static void RequestTapjoyConnect(string appId, string secretKey)
	{
		if (reachable)
			Send("TapjoyConnectSuccess", "Connected");
		else
			Send("TapjoyConnectFail", "Service not reachable");
	}

	public static void GetTapPoints()
	{
		if (reachable)
			Send("TapPointsLoaded", pointsBalance.ToString());
		else
			Send("TapPointsLoadedError", "Service not reachable");
	}

	public static void AwardTapPoints(int amount)
	{
		if (reachable && amount > 0)
			pointsBalance += amount;
	}

	public static void SpendTapPoints(int amount)
	{
		if (reachable && amount > 0 && amount <= pointsBalance)
			pointsBalance -= amount;
	}

	public static void GetFullScreenAd()
	{
		Send("FullScreenAdError", "No ad to show");
	}

	public static void ShowFullScreenAd()
	{
	}

	private static void Send(string method, string message)
	{
		if (callbackObjectName == null)
			return;
		GameObject handler = GameObject.Find(callbackObjectName);
		if (handler != null)
			handler.SendMessage(method, message);
	}

	internal static void Reset()
	{
		reachable = false;
		pointsBalance = 0;
		callbackObjectName = null;
	}
}
