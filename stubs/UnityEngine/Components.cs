// Stand-in for the Unity engine's built-in components and assets: renderers, materials,
// textures, text meshes, cameras, meshes, particles, audio and animation. They hold their
// state; nothing is drawn, heard or simulated. The camera's projection is real, so that
// screen points and rays are inverses of each other, and visibility is computed from it.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
	public class Texture : Object { }

	public class Texture2D : Texture { }

	public class Material : Object
	{
		private readonly Dictionary<string, Color> colors = new Dictionary<string, Color>();

		public Texture mainTexture;
		public Vector2 mainTextureOffset = Vector2.zero;

		public Material() { colors["_Color"] = Color.white; }

		public Material(Material source)
		{
			name = source.name;
			mainTexture = source.mainTexture;
			mainTextureOffset = source.mainTextureOffset;
			colors = new Dictionary<string, Color>(source.colors);
		}

		public Color color { get { return GetColor("_Color"); } set { SetColor("_Color", value); } }

		public Color GetColor(string propertyName)
		{
			Color c;
			return colors.TryGetValue(propertyName, out c) ? c : new Color(0, 0, 0, 0);
		}

		public void SetColor(string propertyName, Color value) { colors[propertyName] = value; }
	}

	public class Renderer : Component
	{
		public bool enabled = true;
		internal Material shared = new Material();
		[NoCopy] internal Material instance;
		[NoCopy] internal bool visible;

		/// <summary>
		/// Set by the host each frame from the main camera's view of the object's position alone;
		/// Unity tests the renderer's bounds against any camera.
		/// </summary>
		public bool isVisible { get { return visible; } }

		public Material sharedMaterial
		{
			get { return instance ?? shared; }
			set { shared = value; instance = null; }
		}

		// As in the engine, the first use gives the renderer its own copy of the shared material.
		public Material material
		{
			get
			{
				if(instance == null)
					instance = new Material(shared);
				return instance;
			}
			set { instance = value; }
		}
	}

	public class MeshRenderer : Renderer { }

	public class TextMesh : Component
	{
		public string text = "";
	}

	public class Mesh : Object
	{
		public Vector3[] vertices = new Vector3[0];
	}

	public class MeshFilter : Component
	{
		public Mesh sharedMesh = new Mesh();
		[NoCopy] private Mesh instance;

		public Mesh mesh
		{
			get
			{
				if(instance == null)
				{
					instance = new Mesh();
					instance.vertices = (Vector3[])sharedMesh.vertices.Clone();
				}
				return instance;
			}
		}
	}

	public class ParticleSystem : Component
	{
		public bool enableEmission = true;
	}

	public class Camera : Behaviour
	{
		public float fieldOfView = 60f;
		public float nearClipPlane = 0.3f;
		public float farClipPlane = 1000f;

		public static Camera main
		{
			get
			{
				foreach(GameObject go in Host.SceneObjects())
					if(go.tag == "MainCamera" && go.activeInHierarchy)
					{
						Camera c = go.GetComponent<Camera>();
						if(c != null && c.enabled)
							return c;
					}
				return null;
			}
		}

		private float Tan() { return (float)Math.Tan(fieldOfView * 0.5f * Mathf.Deg2Rad); }
		private float Aspect() { return (float)Screen.width / Screen.height; }

		public Vector3 WorldToScreenPoint(Vector3 p)
		{
			Vector3 local = Quaternion.Inverse(transform.rotation) * (p - transform.position);
			float h = local.z * Tan();
			float x = (local.x / (h * Aspect()) + 1f) * 0.5f * Screen.width;
			float y = (local.y / h + 1f) * 0.5f * Screen.height;
			return new Vector3(x, y, local.z);
		}

		public Ray ScreenPointToRay(Vector3 screenPoint)
		{
			float nx = screenPoint.x / Screen.width * 2f - 1f;
			float ny = screenPoint.y / Screen.height * 2f - 1f;
			Vector3 dir = new Vector3(nx * Tan() * Aspect(), ny * Tan(), 1f);
			return new Ray(transform.position, transform.rotation * dir);
		}

		// Inside the view: in front of the camera, within the field of view and the far plane.
		internal bool Sees(Vector3 p)
		{
			Vector3 local = Quaternion.Inverse(transform.rotation) * (p - transform.position);
			if(local.z < nearClipPlane || local.z > farClipPlane)
				return false;
			float h = local.z * Tan();
			return Math.Abs(local.y) <= h && Math.Abs(local.x) <= h * Aspect();
		}
	}

	public class AudioClip : Object { }

	public class AudioSource : Behaviour
	{
		public AudioClip clip;
		public float volume = 1f;
		public bool loop;
		[NoCopy] private bool playing;

		public bool isPlaying { get { return playing; } }

		public void Play()
		{
			playing = clip != null;
			if(clip != null)
				Host.events.Add("sound " + clip.name);
		}

		public void Pause() { playing = false; }
		public void Stop() { playing = false; }

		public void PlayOneShot(AudioClip oneShot)
		{
			if(oneShot != null)
				Host.events.Add("sound " + oneShot.name);
		}
	}

	public class AnimationState
	{
		public float normalizedTime;
		public float speed = 1f;
		public int layer;
		internal bool playing;
	}

	public class Animation : Behaviour
	{
		[NoCopy] private readonly Dictionary<string, AnimationState> states = new Dictionary<string, AnimationState>();

		/// <summary>
		/// An unknown name creates a new state here, whereas Unity returns null for a clip the
		/// component does not have.
		/// </summary>
		public AnimationState this[string stateName]
		{
			get
			{
				AnimationState s;
				if(!states.TryGetValue(stateName, out s))
					states[stateName] = s = new AnimationState();
				return s;
			}
		}

		/// <summary>
		/// No state's time advances here, so this stays true until Stop or a CrossFade on the same
		/// layer; Unity also ends a non-looping clip when it reaches its end.
		/// </summary>
		public bool isPlaying
		{
			get
			{
				foreach(AnimationState s in states.Values)
					if(s.playing)
						return true;
				return false;
			}
		}

		/// <summary>
		/// fadeLength is ignored and the switch is instant, where Unity blends over that time.
		/// </summary>
		public void CrossFade(string stateName, float fadeLength)
		{
			AnimationState target = this[stateName];
			foreach(AnimationState s in states.Values)
				if(s.layer == target.layer)
					s.playing = false;
			target.playing = true;
		}

		public void Stop(string stateName) { this[stateName].playing = false; }
	}
}
