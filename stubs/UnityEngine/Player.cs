// Stand-in for the Unity player's services: Time, Input, Screen, Application, Random,
// PlayerPrefs (a real store, saved to a file), Resources (blank placeholder assets named
// after their path) and WWW (no network here: every request ends at once with an error).
// The state they read is set by the host (see Host).
using System;
using System.Collections.Generic;
using System.IO;

namespace UnityEngine
{
	public static class Time
	{
		public static float deltaTime { get { return Host.deltaTime; } }
		public static float time { get { return Host.time; } }
	}

	public enum TouchPhase { Began, Moved, Stationary, Ended, Canceled }

	public struct Touch
	{
		public TouchPhase phase;
		public Vector2 position;
	}

	public enum KeyCode { None = 0, Escape = 27 }

	public static class Input
	{
		public static Vector3 mousePosition { get { return Host.pointer; } }
		public static Vector3 acceleration { get { return Host.acceleration; } }
		public static bool GetMouseButtonDown(int button) { return button == 0 && Host.IsDesktop() && Host.pressFrame == Host.frame; }
		public static bool GetMouseButton(int button) { return button == 0 && Host.IsDesktop() && (Host.holding || Host.pressFrame == Host.frame); }
		public static bool GetKeyDown(KeyCode key) { return Host.keyFrame == Host.frame && Host.key == key; }
		public static float GetAxis(string axisName) { return axisName == "Horizontal" ? Host.horizontal : 0f; }

		public static Touch[] touches
		{
			get
			{
				if(Host.IsDesktop())
					return new Touch[0];
				if(Host.pressFrame == Host.frame)
					return new Touch[] { new Touch { phase = TouchPhase.Began, position = Host.pointer } };
				if(Host.holding)
					return new Touch[] { new Touch { phase = TouchPhase.Stationary, position = Host.pointer } };
				return new Touch[0];
			}
		}

		public static int touchCount { get { return touches.Length; } }
	}

	public static class SleepTimeout
	{
		public const int NeverSleep = -1;
		public const int SystemSetting = -2;
	}

	public static class Screen
	{
		public static int width { get { return Host.screenWidth; } }
		public static int height { get { return Host.screenHeight; } }
		public static int sleepTimeout = SleepTimeout.SystemSetting;
	}

	public enum RuntimePlatform { OSXPlayer = 1, WindowsPlayer = 2, IPhonePlayer = 8, Android = 11, LinuxPlayer = 13 }

	public enum NetworkReachability { NotReachable, ReachableViaCarrierDataNetwork, ReachableViaLocalAreaNetwork }

	public static class Application
	{
		public static RuntimePlatform platform { get { return Host.platform; } }
		public static NetworkReachability internetReachability { get { return Host.reachability; } }
		public static int loadedLevel { get { return Host.loadedLevel; } }

		public static void LoadLevel(int index) { Host.levelToLoad = index; }

		public static void Quit()
		{
			Host.quitRequested = true;
			Host.events.Add("quit");
		}

		public static void OpenURL(string url) { Host.events.Add("url " + url); }
	}

	public static class Random
	{
		internal static System.Random generator = new System.Random(0);

		public static int Range(int min, int max) { return max <= min ? min : generator.Next(min, max); }

		// max is included, as in the engine
		public static float Range(float min, float max) { return min + (float)(generator.Next() / (double)(int.MaxValue - 1)) * (max - min); }

		public static Vector2 insideUnitCircle
		{
			get
			{
				double a = generator.NextDouble() * 2 * Math.PI, r = Math.Sqrt(generator.NextDouble());
				return new Vector2((float)(r * Math.Cos(a)), (float)(r * Math.Sin(a)));
			}
		}
	}

	// Kept in memory; Save() writes the store to the host's prefs file, read back at the next start.
	public static class PlayerPrefs
	{
		internal static readonly Dictionary<string, int> ints = new Dictionary<string, int>();
		internal static string file;

		public static int GetInt(string key, int defaultValue)
		{
			int v;
			return ints.TryGetValue(key, out v) ? v : defaultValue;
		}

		public static int GetInt(string key) { return GetInt(key, 0); }
		public static void SetInt(string key, int value) { ints[key] = value; }
		public static void DeleteAll() { ints.Clear(); }

		public static void Save()
		{
			if(file == null)
				return;
			List<string> lines = new List<string>();
			foreach(KeyValuePair<string, int> kv in ints)
				lines.Add(kv.Key + "=" + kv.Value);
			File.WriteAllLines(file, lines);
		}

		internal static void Load(string path)
		{
			ints.Clear();
			file = path;
			if(path == null || !File.Exists(path))
				return;
			foreach(string line in File.ReadAllLines(path))
			{
				int eq = line.LastIndexOf('=');
				if(eq > 0)
					ints[line.Substring(0, eq)] = int.Parse(line.Substring(eq + 1));
			}
		}
	}

	public static class Resources
	{
		private static readonly Dictionary<string, Object> loaded = new Dictionary<string, Object>();

		// Missing art is a blank placeholder: one asset per path, of the type asked for, or when
		// none is asked for, of the kind its top folder holds (Audio: clips; else textures).
		public static Object Load(string path, Type type)
		{
			Object asset;
			if(!loaded.TryGetValue(path, out asset) || !type.IsInstanceOfType(asset))
			{
				asset = (Object)Activator.CreateInstance(type);
				asset.name = path.Substring(path.LastIndexOf('/') + 1);
				loaded[path] = asset;
			}
			return asset;
		}

		public static Object Load(string path)
		{
			return Load(path, path.StartsWith("Audio/") ? typeof(AudioClip) : typeof(Texture2D));
		}

		public static void UnloadUnusedAssets() { }
	}

	public class WWW : YieldInstruction
	{
		public string url;
		public string text = "";
		public string error = "no network";

		public WWW(string url) { this.url = url; }
	}
}
