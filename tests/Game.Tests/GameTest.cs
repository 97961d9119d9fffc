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

	// A bare scene of the given objects, on the desktop, for the scripts that need no scene.
	protected static void Boot(Action build)
	{
		Host.Boot(RuntimePlatform.WindowsPlayer, 1, null, level => build());
	}
}
