using System;
using System.Collections.Generic;
using System.Reflection;
using System.Runtime.CompilerServices;
using UnityEngine;
using Xunit;

// The game keeps its state in static fields: tests run one at a time, each from the first values.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

public abstract class GameTest
{
	private static Dictionary<FieldInfo, object> firstValues;

	protected GameTest()
	{
		if(firstValues == null)
		{
			firstValues = new Dictionary<FieldInfo, object>();
			foreach(Type t in typeof(LoopHandler).Assembly.GetTypes())
			{
				if(t.ContainsGenericParameters)
					continue;
				RuntimeHelpers.RunClassConstructor(t.TypeHandle);
				foreach(FieldInfo f in t.GetFields(BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic))
					if(!f.IsLiteral && !f.IsInitOnly)
						firstValues[f] = Copy(f.GetValue(null));
			}
		}
		else
			foreach(KeyValuePair<FieldInfo, object> kv in firstValues)
				kv.Key.SetValue(null, Copy(kv.Value));
		PluginState.Reset();
		Host.reachability = NetworkReachability.NotReachable;
		Host.screenWidth = 960;
		Host.screenHeight = 640;
	}

	private static object Copy(object value)
	{
		return value is Array ? ((Array)value).Clone() : value;
	}

	protected GameHost game;

	// The game from its start, as the example runs it: scene 0, then scene 1 after the loading.
	protected void StartGame(RuntimePlatform platform = RuntimePlatform.WindowsPlayer, string prefs = null)
	{
		game = new GameHost();
		game.Start(platform, 1, prefs);
	}

	// From the start to the main menu (the splash takes about 9 s).
	protected void StartAtMainMenu(RuntimePlatform platform = RuntimePlatform.WindowsPlayer, string prefs = null)
	{
		StartGame(platform, prefs);
		game.Wait(10);
		Assert.Equal(LoopHandler.MAIN_STATE, LoopHandler.loopMainState);
	}

	// A tap and the time its press effect and the screen slide take.
	protected void Tap(string button)
	{
		Assert.True(game.Tap(button), button);
		game.Wait(2f);
	}

	// A bare scene of the given objects, on the desktop, for the scripts that need no scene.
	protected static void Boot(Action build)
	{
		Host.Boot(RuntimePlatform.WindowsPlayer, 1, null, level => build());
	}
}
