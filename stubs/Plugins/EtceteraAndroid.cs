// Stand-in for the Etcetera Android plugin: native alert dialogs and the review prompt.
// An alert stays open until the host answers it with one of its buttons; the answer reaches
// the game through EtceteraAndroidManager.alertButtonClickedEvent. The review prompt only
// holds its state.
using System;
using System.Collections.Generic;

public static class EtceteraAndroidManager
{
	public static Action<string> alertButtonClickedEvent;

	internal static void Reset()
	{
		alertButtonClickedEvent = null;
	}
}

public static class EtceteraAndroid
{
	public class Alert
	{
		public string title;
		public string message;
		public string[] buttons;
	}

	// Open alerts, the newest (the one on top) last.
	public static readonly List<Alert> openAlerts = new List<Alert>();

	// Review prompt state: how often it was asked for since the last reset.
	public static int reviewRequests;

	// The alert on top, or null when none is open.
	public static Alert openAlert
	{
		get { return openAlerts.Count > 0 ? openAlerts[openAlerts.Count - 1] : null; }
	}

	public static void showAlert(string title, string message, string positiveButton)
	{
		openAlerts.Add(new Alert { title = title, message = message, buttons = new[] { positiveButton } });
	}

	public static void showAlert(string title, string message, string positiveButton, string negativeButton)
	{
		openAlerts.Add(new Alert { title = title, message = message, buttons = new[] { positiveButton, negativeButton } });
	}

	public static void askForReview(int launchesUntilPrompt, int hoursUntilFirstPrompt, int hoursBetweenPrompts, string title, string message, bool isTestMode)
	{
		reviewRequests++;
	}

	public static void resetAskForReview()
	{
		reviewRequests = 0;
	}

	// Host-facing: closes the alert on top by pressing the named button, then tells the game.
	// Returns false (and changes nothing) when no open alert has that button on top.
	public static bool AnswerAlert(string button)
	{
		Alert alert = openAlert;
		if (alert == null || Array.IndexOf(alert.buttons, button) < 0)
			return false;
		openAlerts.RemoveAt(openAlerts.Count - 1);
		if (EtceteraAndroidManager.alertButtonClickedEvent != null)
			EtceteraAndroidManager.alertButtonClickedEvent(button);
		return true;
	}

	internal static void Reset()
	{
		openAlerts.Clear();
		reviewRequests = 0;
	}
}
