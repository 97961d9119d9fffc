// The Unity player's part for the game: boots the engine stand-in on the two scenes, runs the
// frame loop and passes the player's input in; reports what the game shows. Used by the example
// program and by the tests.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Reflection;
using UnityEngine;

public class GameHost
{
	private static readonly string[] screens = { "splash", "main", "credits", "stage", "shop_items", "shop_coins", "play", "pause", "gameover" };

	// The game has quit (it asked to, or was told to): no more commands.
	public bool finished;

	public void Start(RuntimePlatform platform, int seed, string prefsPath)
	{
		finished = false;
		Host.Boot(platform, seed, prefsPath, Scenes.Build);
		Host.events.Clear();
	}

	// Runs one command line and returns the status after it.
	public string Command(string line)
	{
		string[] words = line.Trim().Split((char[])null, 2, StringSplitOptions.RemoveEmptyEntries);
		string command = words.Length > 0 ? words[0] : "";
		string argument = words.Length > 1 ? words[1].Trim() : "";
		float number;
		bool isNumber = float.TryParse(argument, NumberStyles.Float, CultureInfo.InvariantCulture, out number);
		if(command == "wait" && isNumber)
			Wait(number);
		else if(command == "tap" && argument != "")
		{
			if(!Tap(argument))
				return "no button " + argument;
		}
		else if(command == "hold" || command == "release")
			Host.holding = command == "hold";
		else if(command == "steer" && isNumber)
		{
			Host.horizontal = Mathf.Clamp(number, -1, 1);
			Host.acceleration = new Vector3(Host.horizontal, 0, -1);
		}
		else if(command == "escape")
		{
			Host.PressKey(KeyCode.Escape);
			Host.Frame();
		}
		else if(command == "answer" && argument != "")
		{
			if(!EtceteraAndroid.AnswerAlert(argument))
				return "no open alert with the button " + argument;
		}
		else if(command == "pause" || command == "resume")
			Host.SendToAll("OnApplicationPause", command == "pause");
		else if(command == "quit")
			Quit();
		else
			return "commands: wait <seconds>, tap <button>, hold, release, steer <-1..1>, escape, answer <button>, pause, resume, quit";
		if(Host.quitRequested)
			Quit();
		return Status();
	}

	public void Wait(float seconds)
	{
		for(float t = 0; t < seconds - 1e-4f && !Host.quitRequested; t += Host.FrameTime)
			Host.Frame();
	}

	// Taps a button by its object's name (the main script's field without "Renderer"): a press at
	// the screen point of its box collider's centre, then the frame that reads it.
	public bool Tap(string buttonName)
	{
		FieldInfo field = Scenes.loop == null ? null : typeof(LoopHandler).GetField(buttonName + "Renderer");
		MeshRenderer button = field == null ? null : field.GetValue(Scenes.loop) as MeshRenderer;
		if(button == null || button.collider == null)
			return false;
		BoxCollider box = (BoxCollider)button.collider;
		Host.Click(Camera.main.WorldToScreenPoint(button.transform.TransformPoint(box.center)));
		Host.Frame();
		return true;
	}

	// The screen, the texts shown, coins, score, the open alert, and what the engine saw since the
	// last status: URLs opened, sounds played, a quit.
	public string Status()
	{
		List<string> parts = new List<string>();
		int state = LoopHandler.loopMainState;
		parts.Add(Host.loadedLevel == 0 ? "loading" : (state >= 0 && state < screens.Length ? screens[state] : "state " + state));
		List<string> shown = new List<string>();
		foreach(TextMesh text in Scenes.texts)
			if(text != null && text.gameObject.activeInHierarchy && text.GetComponent<MeshRenderer>().enabled && text.text != "")
				shown.Add(text.text);
		parts.Add("texts: " + (shown.Count > 0 ? string.Join(", ", shown) : "-"));
		parts.Add("coins " + LoopHandler.availableCoins);
		parts.Add("score " + ScoreHandler.currentScore);
		if(EtceteraAndroid.openAlert != null)
			parts.Add("alert: " + EtceteraAndroid.openAlert.title + " [" + string.Join("/", EtceteraAndroid.openAlert.buttons) + "]");
		List<string> sounds = new List<string>();
		foreach(string e in Host.events)
		{
			if(e.StartsWith("sound "))
				sounds.Add(e.Substring(6));
			else
				parts.Add(e);
		}
		if(sounds.Count > 0)
			parts.Add("sounds: " + string.Join(", ", sounds));
		Host.events.Clear();
		return string.Join(" | ", parts);
	}

	// The application is closing: the scripts hear it once, then the player writes the prefs to
	// disk, as Unity does on quitting.
	private void Quit()
	{
		if(finished)
			return;
		finished = true;
		Host.SendToAll("OnApplicationQuit", null);
		PlayerPrefs.Save();
	}
}
