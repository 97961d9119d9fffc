// Stand-in for the Unity player itself, the host of the scripts: it builds scenes through the
// host program's builder, runs the frame loop (time, Awake/Start, Update, coroutines,
// visibility, trigger contacts, end-of-frame destroys, level loads) and holds the state that
// Time, Input, Screen and Application read. The host program sets and reads it.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
	// Engine bookkeeping that Instantiate does not copy.
	[AttributeUsage(AttributeTargets.Field)]
	internal class NoCopy : Attribute { }

	public static class Host
	{
		/// <summary>
		/// Every frame advances time by exactly this much, where Unity's deltaTime follows the real
		/// length of each frame.
		/// </summary>
		public const float FrameTime = 1f / 60f;

		public static RuntimePlatform platform = RuntimePlatform.WindowsPlayer;
		public static NetworkReachability reachability = NetworkReachability.NotReachable;
		public static int screenWidth = 960;
		public static int screenHeight = 640;

		// input: a press lasts one frame; holding keeps the button / touch down
		public static bool holding;
		public static float horizontal;
		public static Vector3 acceleration = new Vector3(0, 0, -1);
		internal static Vector3 pointer;
		internal static int pressFrame = -1;
		internal static KeyCode key;
		internal static int keyFrame = -1;

		// what the engine saw: sounds played, URLs opened, quit
		public static readonly List<string> events = new List<string>();
		public static bool quitRequested;
		public static int loadedLevel;

		internal static float time, deltaTime;
		internal static int frame;
		internal static int levelToLoad = -1;
		internal static readonly List<Object> pendingDestroys = new List<Object>();

		private static readonly List<GameObject> objects = new List<GameObject>();
		private static Action<int> builder;
		private static int suspendWake;
		private static HashSet<Tuple<Collider, Collider>> contacts = new HashSet<Tuple<Collider, Collider>>();

		public static void Boot(RuntimePlatform runtimePlatform, int seed, string prefsPath, Action<int> buildScene)
		{
			objects.Clear();
			pendingDestroys.Clear();
			contacts.Clear();
			events.Clear();
			time = deltaTime = 0;
			frame = 0;
			pressFrame = keyFrame = levelToLoad = -1;
			holding = false;
			horizontal = 0;
			acceleration = new Vector3(0, 0, -1);
			quitRequested = false;
			platform = runtimePlatform;
			// Seeded from the given number so that runs repeat, while Unity seeds its generator
			// differently on each launch.
			Random.generator = new System.Random(seed);
			PlayerPrefs.Load(prefsPath);
			builder = buildScene;
			Build(0);
		}

		public static void Click(Vector3 screenPoint)
		{
			pointer = screenPoint;
			pressFrame = frame + 1;
		}

		public static void PressKey(KeyCode k)
		{
			key = k;
			keyFrame = frame + 1;
		}

		public static void Wait(float seconds)
		{
			for(float t = 0; t < seconds - 1e-4f; t += FrameTime)
				Frame();
		}

		public static void SendToAll(string message, object arg)
		{
			foreach(GameObject go in objects.ToArray())
				if(!go.destroyed && go.activeInHierarchy)
					go.SendMessage(message, arg);
		}

		// Marks a hierarchy as an asset (a prefab): out of the scene, never run, only copied.
		public static void Asset(GameObject go)
		{
			go.isAsset = true;
			objects.Remove(go);
			foreach(Transform child in go.transform.children)
				Asset(child.gameObject);
		}

		public static void Frame()
		{
			frame++;
			deltaTime = FrameTime;
			time += deltaTime;

			foreach(MonoBehaviour mb in Scripts())
				if(Runs(mb) && !mb.started)
				{
					mb.started = true;
					mb.Call("Start", null);
				}
			foreach(MonoBehaviour mb in Scripts())
				if(Runs(mb) && mb.started)
					mb.Call("Update", null);
			foreach(MonoBehaviour mb in Scripts())
				if(!mb.destroyed && mb.gameObject.activeInHierarchy)
					foreach(Coroutine co in mb.coroutines.ToArray())
						if(co.steppedFrame < frame && Ready(co))
							Step(mb, co);
			Visibility();
			Contacts();
			while(pendingDestroys.Count > 0)
			{
				Object[] doomed = pendingDestroys.ToArray();
				pendingDestroys.Clear();
				foreach(Object o in doomed)
					o.DestroyNow();
			}
			if(levelToLoad >= 0)
			{
				int level = levelToLoad;
				levelToLoad = -1;
				foreach(GameObject go in objects.ToArray())
					if(go.transform.parent == null && !go.keptOnLoad)
						go.DestroyNow();
				Build(level);
				SendToAll("OnLevelWasLoaded", level);
			}
		}

		private static void Build(int level)
		{
			loadedLevel = level;
			suspendWake++;
			builder(level);
			suspendWake--;
			foreach(GameObject go in objects.ToArray())
				Wake(go);
		}

		internal static bool IsDesktop()
		{
			return platform != RuntimePlatform.Android && platform != RuntimePlatform.IPhonePlayer;
		}

		internal static void Register(GameObject go) { objects.Add(go); }
		internal static void Unregister(GameObject go) { objects.Remove(go); }

		internal static IEnumerable<GameObject> SceneObjects()
		{
			foreach(GameObject go in objects.ToArray())
				if(!go.destroyed)
					yield return go;
		}

		private static List<MonoBehaviour> Scripts()
		{
			List<MonoBehaviour> list = new List<MonoBehaviour>();
			foreach(GameObject go in objects.ToArray())
				foreach(Component c in go.components)
					if(c is MonoBehaviour)
						list.Add((MonoBehaviour)c);
			return list;
		}

		private static bool Runs(MonoBehaviour mb)
		{
			return !mb.destroyed && mb.woken && mb.enabled && mb.gameObject.activeInHierarchy;
		}

		// Awake (and OnEnable) for the scripts of an active object, once; not while a scene is
		// being built or a copy made, nor for assets.
		private static void Wake(GameObject go)
		{
			if(suspendWake > 0 || go.isAsset || go.destroyed || !go.activeInHierarchy)
				return;
			foreach(Component c in go.components.ToArray())
			{
				MonoBehaviour mb = c as MonoBehaviour;
				if(mb != null && !mb.woken && !mb.destroyed)
				{
					mb.woken = true;
					mb.Call("Awake", null);
					if(mb.enabled && !mb.destroyed && go.activeInHierarchy)
						mb.Call("OnEnable", null);
				}
			}
		}

		internal static void WakeTree(GameObject go)
		{
			Wake(go);
			foreach(Transform child in go.transform.children.ToArray())
				WakeTree(child.gameObject);
		}

		internal static void Added(Component c)
		{
			Wake(c.gameObject);
		}

		internal static List<MonoBehaviour> LiveScripts(GameObject go)
		{
			List<MonoBehaviour> list = new List<MonoBehaviour>();
			foreach(Component c in go.GetComponentsInChildren(typeof(MonoBehaviour), false))
				if(((MonoBehaviour)c).woken)
					list.Add((MonoBehaviour)c);
			return list;
		}

		// After SetActive: OnDisable for the scripts that stopped running (their coroutines end),
		// Awake or OnEnable for those that start.
		internal static void ActiveChanged(GameObject go, List<MonoBehaviour> before)
		{
			if(go.isAsset || suspendWake > 0)
				return;
			List<MonoBehaviour> after = LiveScripts(go);
			foreach(MonoBehaviour mb in before)
				if(!after.Contains(mb))
				{
					mb.coroutines.Clear();
					if(mb.enabled)
						mb.Call("OnDisable", null);
				}
			foreach(MonoBehaviour mb in after)
				if(!before.Contains(mb) && mb.enabled)
					mb.Call("OnEnable", null);
			WakeTree(go);
		}

		internal static void Step(MonoBehaviour mb, Coroutine co)
		{
			co.steppedFrame = frame;
			while(co.stack.Count > 0)
			{
				IEnumerator e = co.stack.Peek();
				if(!e.MoveNext())
				{
					co.stack.Pop();
					continue;
				}
				object y = e.Current;
				if(y is IEnumerator)
				{
					co.stack.Push((IEnumerator)y);
					continue;
				}
				co.waitingOn = y;
				if(y is WaitForSeconds)
					co.resumeTime = time + ((WaitForSeconds)y).seconds;
				return;
			}
			co.done = true;
			mb.coroutines.Remove(co);
		}

		private static bool Ready(Coroutine co)
		{
			if(co.waitingOn is WaitForSeconds)
				return time >= co.resumeTime - 1e-4f;
			if(co.waitingOn is Coroutine)
				return ((Coroutine)co.waitingOn).done;
			return true;
		}

		private static void Visibility()
		{
			Camera cam = Camera.main;
			foreach(GameObject go in objects.ToArray())
				foreach(Component c in go.components.ToArray())
				{
					Renderer r = c as Renderer;
					if(r == null || go.destroyed)
						continue;
					bool active = go.activeInHierarchy;
					bool seen = cam != null && active && r.enabled && cam.Sees(go.transform.position);
					if(seen == r.visible)
						continue;
					r.visible = seen;
					if(active)
						go.SendMessage(seen ? "OnBecameVisible" : "OnBecameInvisible");
				}
		}

		internal static List<Collider> LiveColliders()
		{
			List<Collider> list = new List<Collider>();
			foreach(GameObject go in objects)
				if(!go.destroyed && go.activeInHierarchy)
					foreach(Component c in go.components)
						if(c is Collider && ((Collider)c).enabled)
							list.Add((Collider)c);
			return list;
		}

		// Trigger contacts between enabled colliders of active objects whose boxes overlap, one
		// of them a trigger: Enter, then Stay each frame, then Exit, sent to the scripts of both.
		private static void Contacts()
		{
			List<Collider> live = LiveColliders();
			int n = live.Count;
			Vector3[] mins = new Vector3[n], maxs = new Vector3[n];
			for(int i = 0; i < n; i++)
				live[i].WorldBox(out mins[i], out maxs[i]);
			int[] order = new int[n];
			for(int i = 0; i < n; i++)
				order[i] = i;
			Array.Sort(order, (a, b) => mins[a].z.CompareTo(mins[b].z));
			HashSet<Tuple<Collider, Collider>> now = new HashSet<Tuple<Collider, Collider>>();
			for(int oi = 0; oi < n; oi++)
			{
				int i = order[oi];
				for(int oj = oi + 1; oj < n && mins[order[oj]].z <= maxs[i].z; oj++)
				{
					int j = order[oj];
					Collider a = live[i], b = live[j];
					// No Rigidbody is needed for a trigger contact here, whereas Unity sends
					// trigger messages only when at least one of the pair has one.
					if((!a.isTrigger && !b.isTrigger) || a.gameObject == b.gameObject)
						continue;
					if(mins[i].x <= maxs[j].x && maxs[i].x >= mins[j].x && mins[i].y <= maxs[j].y && maxs[i].y >= mins[j].y)
						now.Add(a.id < b.id ? Tuple.Create(a, b) : Tuple.Create(b, a));
				}
			}
			HashSet<Tuple<Collider, Collider>> before = contacts;
			contacts = now;
			foreach(Tuple<Collider, Collider> pair in now)
				Touch(pair, before.Contains(pair) ? "OnTriggerStay" : "OnTriggerEnter");
			foreach(Tuple<Collider, Collider> pair in before)
				if(!now.Contains(pair) && Live(pair.Item1) && Live(pair.Item2))
					Touch(pair, "OnTriggerExit");
		}

		private static bool Live(Collider c)
		{
			return !c.destroyed && c.enabled && c.gameObject.activeInHierarchy;
		}

		private static void Touch(Tuple<Collider, Collider> pair, string message)
		{
			if(Live(pair.Item1) && Live(pair.Item2))
				pair.Item1.gameObject.SendMessage(message, pair.Item2);
			if(Live(pair.Item1) && Live(pair.Item2))
				pair.Item2.gameObject.SendMessage(message, pair.Item1);
		}
	}

	// Instantiate: copies a hierarchy with every component and its serialized field values,
	// re-pointing references into the original hierarchy to their copies.
	internal static class Cloner
	{
		public static GameObject Clone(GameObject source, Vector3 position, Quaternion rotation)
		{
			Dictionary<Object, Object> map = new Dictionary<Object, Object>();
			GameObject copy = CopyTree(source, null, map);
			foreach(KeyValuePair<Object, Object> kv in map)
				if(kv.Key is Component && !(kv.Key is Transform))
					CopyFields((Component)kv.Key, (Component)kv.Value, map);
			copy.name = source.name + "(Clone)";
			copy.transform.localPosition = position;
			copy.transform.localRotation = rotation;
			Host.WakeTree(copy);
			return copy;
		}

		private static GameObject CopyTree(GameObject source, Transform parent, Dictionary<Object, Object> map)
		{
			GameObject go = new GameObject(source.name);
			go.tag = source.tag;
			go.layer = source.layer;
			go.active = source.active;
			if(parent != null)
			{
				parent.children.Add(go.transform);
				typeof(Transform).GetField("parentTransform", BindingFlags.Instance | BindingFlags.NonPublic).SetValue(go.transform, parent);
			}
			go.transform.localPosition = source.transform.localPosition;
			go.transform.localRotation = source.transform.localRotation;
			go.transform.localScale = source.transform.localScale;
			map[source] = go;
			map[source.transform] = go.transform;
			foreach(Component c in source.components)
				if(!(c is Transform) && !c.destroyed)
				{
					Component nc = (Component)Activator.CreateInstance(c.GetType());
					nc.Attach(go);
					go.components.Add(nc);
					map[c] = nc;
				}
			foreach(Transform child in source.transform.children)
				if(!child.destroyed)
					CopyTree(child.gameObject, go.transform, map);
			return go;
		}

		private static void CopyFields(Component source, Component target, Dictionary<Object, Object> map)
		{
			Assembly engine = typeof(Object).Assembly;
			for(Type t = source.GetType(); t != null && t != typeof(Object); t = t.BaseType)
				foreach(FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
				{
					if(f.IsInitOnly || f.IsDefined(typeof(NoCopy), false))
						continue;
					// For script types only public fields are copied; Unity also copies private
					// fields marked SerializeField and fields holding custom classes or structs
					// marked Serializable, which Serializable rejects here.
					bool copied = t.Assembly == engine || f.IsPublic && !f.IsNotSerialized && Serializable(f.FieldType);
					if(copied)
						f.SetValue(target, Map(f.GetValue(source), map));
				}
			if(source is Renderer)
				((Renderer)target).shared = ((Renderer)source).sharedMaterial;
		}

		private static bool Serializable(Type t)
		{
			if(t.IsPrimitive || t.IsEnum || t == typeof(string) || typeof(Object).IsAssignableFrom(t))
				return true;
			if(t.IsValueType)
				return t.Assembly == typeof(Object).Assembly;
			if(t.IsArray)
				return Serializable(t.GetElementType());
			if(t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>))
				return Serializable(t.GetGenericArguments()[0]);
			return false;
		}

		private static object Map(object v, Dictionary<Object, Object> map)
		{
			Object o = v as Object;
			if(!ReferenceEquals(o, null))
			{
				Object m;
				return map.TryGetValue(o, out m) ? m : v;
			}
			if(v is Array)
			{
				Array a = (Array)((Array)v).Clone();
				for(int i = 0; i < a.Length; i++)
					a.SetValue(Map(a.GetValue(i), map), i);
				return a;
			}
			if(v is IList && v.GetType().IsGenericType)
			{
				IList copy = (IList)Activator.CreateInstance(v.GetType());
				foreach(object x in (IList)v)
					copy.Add(Map(x, map));
				return copy;
			}
			return v;
		}
	}
}
