// Stand-in for the Unity engine's physics: one geometry, the world box of a collider
// (a BoxCollider's centre and size through its transform), used by ray casts, the capsule
// check and trigger contacts. Rigidbodies hold their state; nothing is simulated.
using System;

namespace UnityEngine
{
	public struct RaycastHit
	{
		public Vector3 point;
		public float distance;
		public Collider collider;
	}

	public class Collider : Component
	{
		public bool enabled = true;
		public bool isTrigger;

		internal virtual void WorldBox(out Vector3 min, out Vector3 max)
		{
			min = max = transform.position;
		}

		internal bool Overlaps(Collider other)
		{
			Vector3 amin, amax, bmin, bmax;
			WorldBox(out amin, out amax);
			other.WorldBox(out bmin, out bmax);
			return amin.x <= bmax.x && amax.x >= bmin.x && amin.y <= bmax.y && amax.y >= bmin.y && amin.z <= bmax.z && amax.z >= bmin.z;
		}

		// Slab test of the ray against the world box.
		public bool Raycast(Ray ray, out RaycastHit hitInfo, float maxDistance)
		{
			hitInfo = new RaycastHit();
			Vector3 min, max;
			WorldBox(out min, out max);
			float tmin = 0f, tmax = maxDistance;
			for(int axis = 0; axis < 3; axis++)
			{
				float o = Axis(ray.origin, axis), d = Axis(ray.direction, axis);
				float lo = Axis(min, axis), hi = Axis(max, axis);
				if(Math.Abs(d) < 1e-8f)
				{
					if(o < lo || o > hi)
						return false;
					continue;
				}
				float t1 = (lo - o) / d, t2 = (hi - o) / d;
				if(t1 > t2)
				{
					float t = t1;
					t1 = t2;
					t2 = t;
				}
				tmin = Math.Max(tmin, t1);
				tmax = Math.Min(tmax, t2);
				if(tmin > tmax)
					return false;
			}
			hitInfo.distance = tmin;
			hitInfo.point = ray.GetPoint(tmin);
			hitInfo.collider = this;
			return true;
		}

		internal static float Axis(Vector3 v, int axis) { return axis == 0 ? v.x : (axis == 1 ? v.y : v.z); }
	}

	public class BoxCollider : Collider
	{
		public Vector3 center = Vector3.zero;
		public Vector3 size = Vector3.one;

		internal override void WorldBox(out Vector3 min, out Vector3 max)
		{
			Vector3 c = transform.TransformPoint(center);
			min = max = c;
			for(int i = 0; i < 8; i++)
			{
				Vector3 corner = new Vector3((i & 1) == 0 ? -0.5f : 0.5f, (i & 2) == 0 ? -0.5f : 0.5f, (i & 4) == 0 ? -0.5f : 0.5f);
				Vector3 w = transform.TransformPoint(center + Vector3.Scale(size, corner));
				min = new Vector3(Math.Min(min.x, w.x), Math.Min(min.y, w.y), Math.Min(min.z, w.z));
				max = new Vector3(Math.Max(max.x, w.x), Math.Max(max.y, w.y), Math.Max(max.z, w.z));
			}
		}
	}

	public enum ForceMode { Force, Impulse }

	// Holds the forces it is given; nothing is simulated.
	public class Rigidbody : Component
	{
		public bool useGravity = true;
		public bool isKinematic;
		public Vector3 force = Vector3.zero;
		public Vector3 torque = Vector3.zero;

		public void AddForce(Vector3 f) { force = force + f; }
		public void AddForce(Vector3 f, ForceMode mode) { force = force + f; }
		public void AddTorque(float x, float y, float z) { torque = torque + new Vector3(x, y, z); }
	}

	public static class Physics
	{
		// True when a collider of an active object on one of the layers in the mask touches the
		// capsule (the segment from start to end, widened by the radius).
		public static bool CheckCapsule(Vector3 start, Vector3 end, float radius, int layerMask)
		{
			foreach(Collider c in Host.LiveColliders())
			{
				if((layerMask & (1 << c.gameObject.layer)) == 0)
					continue;
				Vector3 min, max;
				c.WorldBox(out min, out max);
				Vector3 r = new Vector3(radius, radius, radius);
				min = min - r;
				max = max + r;
				Vector3 dir = end - start;
				float len = dir.magnitude;
				RaycastHit hit;
				bool inside = start.x >= min.x && start.x <= max.x && start.y >= min.y && start.y <= max.y && start.z >= min.z && start.z <= max.z;
				if(inside || (len > 0 && new BoxProbe(min, max).Raycast(new Ray(start, dir), out hit, len)))
					return true;
			}
			return false;
		}

		private class BoxProbe : Collider
		{
			private readonly Vector3 boxMin, boxMax;

			public BoxProbe(Vector3 min, Vector3 max) { boxMin = min; boxMax = max; }

			internal override void WorldBox(out Vector3 min, out Vector3 max) { min = boxMin; max = boxMax; }
		}
	}
}
