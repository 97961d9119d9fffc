// Stand-in for the Unity engine's object model: Object, GameObject, Component, Behaviour,
// MonoBehaviour with its messages and coroutines. Destroyed objects compare equal to null;
// Destroy takes effect at the end of the frame; Instantiate copies a whole hierarchy.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
	public class Object
	{
		private static int created;
		[NoCopy] internal readonly int id = ++created;
		[NoCopy] internal bool destroyed;
		private string objectName = "";

		public virtual string name { get { return objectName; } set { objectName = value; } }

		private static bool IsNull(Object o) { return ReferenceEquals(o, null) || o.destroyed; }

		public static bool operator ==(Object a, Object b)
		{
			bool an = IsNull(a), bn = IsNull(b);
			if(an || bn)
				return an && bn;
			return ReferenceEquals(a, b);
		}

		public static bool operator !=(Object a, Object b) { return !(a == b); }
		public static implicit operator bool(Object o) { return !IsNull(o); }
		public override bool Equals(object o) { return o is Object ? this == (Object)o : (o == null && IsNull(this)); }
		public override int GetHashCode() { return base.GetHashCode(); }
		/// <summary>
		/// Only the name is returned here, unlike Unity, which appends the type in parentheses
		/// after the name.
		/// </summary>
		public override string ToString() { return name; }

		public static void Destroy(Object o)
		{
			if(!IsNull(o))
				Host.pendingDestroys.Add(o);
		}

		public static void DontDestroyOnLoad(Object o)
		{
			GameObject go = o as GameObject ?? (o as Component).gameObject;
			go.transform.root.gameObject.keptOnLoad = true;
		}

		public static Object Instantiate(Object original, Vector3 position, Quaternion rotation)
		{
			GameObject source = original as GameObject ?? ((Component)original).gameObject;
			GameObject copy = Cloner.Clone(source, position, rotation);
			if(original is GameObject)
				return copy;
			return copy.GetComponent(original.GetType());
		}

		// Called by the host: the object's own end-of-life work, once the frame is over.
		internal virtual void DestroyNow()
		{
			destroyed = true;
		}
	}

	public class GameObject : Object
	{
		internal readonly List<Component> components = new List<Component>();
		internal bool active = true;
		internal bool isAsset;
		internal bool keptOnLoad;
		internal bool woken;
		private Transform objectTransform;

		public string tag = "Untagged";
		public int layer;

		public GameObject() : this("New Game Object") { }

		public GameObject(string name)
		{
			this.name = name;
			objectTransform = new Transform();
			objectTransform.Attach(this);
			components.Add(objectTransform);
			Host.Register(this);
		}

		public Transform transform { get { return objectTransform; } }
		public bool activeSelf { get { return active; } }

		public bool activeInHierarchy
		{
			get { return active && (transform.parent == null || transform.parent.gameObject.activeInHierarchy); }
		}

		public Renderer renderer { get { return GetComponent<Renderer>(); } }
		public Collider collider { get { return GetComponent<Collider>(); } }
		public Rigidbody rigidbody { get { return GetComponent<Rigidbody>(); } }
		public AudioSource audio { get { return GetComponent<AudioSource>(); } }
		public Animation animation { get { return GetComponent<Animation>(); } }

		public static GameObject Find(string name)
		{
			foreach(GameObject go in Host.SceneObjects())
				if(go.name == name && go.activeInHierarchy)
					return go;
			return null;
		}

		public void SetActive(bool value)
		{
			if(value == active)
				return;
			List<MonoBehaviour> before = Host.LiveScripts(this);
			active = value;
			Host.ActiveChanged(this, before);
		}

		public bool CompareTag(string t) { return tag == t; }

		public T AddComponent<T>() where T : Component { return (T)AddComponent(typeof(T)); }

		public Component AddComponent(Type type)
		{
			Component c = (Component)Activator.CreateInstance(type);
			c.Attach(this);
			components.Add(c);
			Host.Added(c);
			return c;
		}

		public T GetComponent<T>() where T : Component { return (T)GetComponent(typeof(T)); }

		public Component GetComponent(Type type)
		{
			foreach(Component c in components)
				if(!c.destroyed && type.IsInstanceOfType(c))
					return c;
			return null;
		}

		public Component GetComponentInChildren(Type type)
		{
			if(!activeInHierarchy)
				return null;
			Component c = GetComponent(type);
			if(c != null)
				return c;
			foreach(Transform child in transform.children)
			{
				c = child.gameObject.GetComponentInChildren(type);
				if(c != null)
					return c;
			}
			return null;
		}

		public Component[] GetComponentsInChildren(Type type, bool includeInactive)
		{
			List<Component> found = new List<Component>();
			Collect(type, includeInactive, found);
			return found.ToArray();
		}

		internal void Collect(Type type, bool includeInactive, List<Component> found)
		{
			if(!includeInactive && !activeInHierarchy)
				return;
			foreach(Component c in components)
				if(!c.destroyed && type.IsInstanceOfType(c))
					found.Add(c);
			foreach(Transform child in transform.children)
				child.gameObject.Collect(type, includeInactive, found);
		}

		public void SendMessage(string methodName) { SendMessage(methodName, null); }

		/// <summary>
		/// A message that no script on the object defines is skipped silently here, unlike Unity,
		/// whose default option requires a receiver and logs an error when there is none.
		/// </summary>
		public void SendMessage(string methodName, object value)
		{
			foreach(Component c in components.ToArray())
			{
				MonoBehaviour mb = c as MonoBehaviour;
				if(mb != null && !mb.destroyed)
					mb.Call(methodName, value == null ? null : new object[] { value });
			}
		}

		internal override void DestroyNow()
		{
			if(destroyed)
				return;
			foreach(Transform child in transform.children.ToArray())
				child.gameObject.DestroyNow();
			foreach(Component c in components.ToArray())
				c.DestroyNow();
			if(transform.parent != null)
				transform.parent.children.Remove(transform);
			base.DestroyNow();
			Host.Unregister(this);
		}
	}

	public class Component : Object
	{
		[NoCopy] private GameObject owner;

		internal void Attach(GameObject go) { owner = go; }

		public GameObject gameObject { get { return owner; } }
		public Transform transform { get { return owner.transform; } }
		public override string name { get { return owner.name; } set { owner.name = value; } }
		public string tag { get { return owner.tag; } set { owner.tag = value; } }

		public Renderer renderer { get { return owner.renderer; } }
		public Collider collider { get { return owner.collider; } }
		public Rigidbody rigidbody { get { return owner.rigidbody; } }
		public AudioSource audio { get { return owner.audio; } }
		public Animation animation { get { return owner.animation; } }

		public T GetComponent<T>() where T : Component { return owner.GetComponent<T>(); }
		public Component GetComponent(Type type) { return owner.GetComponent(type); }
		public Component GetComponentInChildren(Type type) { return owner.GetComponentInChildren(type); }
		public Component[] GetComponentsInChildren(Type type, bool includeInactive) { return owner.GetComponentsInChildren(type, includeInactive); }
		public bool CompareTag(string t) { return owner.CompareTag(t); }
		public void SendMessage(string methodName, object value) { owner.SendMessage(methodName, value); }

		internal override void DestroyNow()
		{
			if(destroyed)
				return;
			if(this is MonoBehaviour)
			{
				MonoBehaviour mb = (MonoBehaviour)this;
				if(mb.woken && owner.activeInHierarchy)
				{
					if(mb.enabled)
						mb.Call("OnDisable", null);
					mb.Call("OnDestroy", null);
				}
				mb.coroutines.Clear();
			}
			base.DestroyNow();
			if(!owner.destroyed)
				owner.components.Remove(this);
		}
	}

	public class Behaviour : Component
	{
		internal bool isEnabled = true;

		public bool enabled
		{
			get { return isEnabled; }
			set
			{
				if(value == isEnabled)
					return;
				isEnabled = value;
				MonoBehaviour mb = this as MonoBehaviour;
				if(mb != null && mb.woken && gameObject.activeInHierarchy)
					mb.Call(value ? "OnEnable" : "OnDisable", null);
			}
		}
	}

	public class YieldInstruction { }

	public class WaitForSeconds : YieldInstruction
	{
		internal float seconds;

		public WaitForSeconds(float seconds) { this.seconds = seconds; }
	}

	public class Coroutine : YieldInstruction
	{
		internal readonly Stack<IEnumerator> stack = new Stack<IEnumerator>();
		internal float resumeTime;
		internal object waitingOn;
		internal bool done;
		internal int steppedFrame = -1;
	}

	public class MonoBehaviour : Behaviour
	{
		[NoCopy] internal bool woken, started;
		internal readonly List<Coroutine> coroutines = new List<Coroutine>();

		private static readonly Dictionary<string, MethodInfo> methods = new Dictionary<string, MethodInfo>();

		internal static MethodInfo Find(Type type, string name)
		{
			string key = type.FullName + ":" + name;
			MethodInfo m;
			if(methods.TryGetValue(key, out m))
				return m;
			for(Type t = type; m == null && t != null && t != typeof(MonoBehaviour); t = t.BaseType)
				foreach(MethodInfo mi in t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
					if(mi.Name == name)
					{
						m = mi;
						break;
					}
			methods[key] = m;
			return m;
		}

		internal bool Has(string name) { return Find(GetType(), name) != null; }

		// Calls a message of the script by name; a method that returns IEnumerator runs as a coroutine.
		internal object Call(string name, object[] args)
		{
			MethodInfo m = Find(GetType(), name);
			if(m == null)
				return null;
			ParameterInfo[] ps = m.GetParameters();
			object[] actual = new object[ps.Length];
			for(int i = 0; i < ps.Length && args != null && i < args.Length; i++)
				actual[i] = args[i];
			object result;
			try
			{
				result = m.Invoke(this, actual);
			}
			catch(TargetInvocationException e)
			{
				System.Runtime.ExceptionServices.ExceptionDispatchInfo.Capture(e.InnerException).Throw();
				throw;
			}
			if(result is IEnumerator)
				return StartCoroutine((IEnumerator)result);
			return result;
		}

		public Coroutine StartCoroutine(IEnumerator routine)
		{
			Coroutine co = new Coroutine();
			co.stack.Push(routine);
			coroutines.Add(co);
			Host.Step(this, co);
			return co;
		}

		public Coroutine StartCoroutine_Auto(IEnumerator routine) { return StartCoroutine(routine); }

		public Coroutine StartCoroutine(string methodName)
		{
			return StartCoroutine((IEnumerator)Find(GetType(), methodName).Invoke(this, null));
		}
	}
}
