/*
 * Animates a mesh by adding a sine offset along one chosen axis to each vertex of a base copy of
 * its vertices taken in Start, then writes the result back to the mesh every frame. The phase of
 * each vertex is time times speed plus the sum of its base coordinates. A timer moves the loop's
 * starting index forward in jumps, and any vertex reached when the timer passes 0.06 s gets double
 * the amplitude.
 */
using UnityEngine;

public class SinusCurveModifier : MonoBehaviour
{
	public static int AXIS_X;

	public static int AXIS_Y = 1;

	public static int AXIS_Z = 2;

	public float scale;

	public float speed;

	public int axis;

	private float timer;

	private int index;

	private Vector3[] baseHeight;

	private Vector3[] currentVertices;

	public MeshFilter meshFilter;

	private Mesh mesh;

	public SinusCurveModifier()
	{
		scale = 1f;
		speed = 1f;
		axis = AXIS_Z;
	}

	public virtual void Start()
	{
		mesh = meshFilter.mesh;
		if (baseHeight == null)
		{
			// The base vertices are captured only once, so every frame's offsets start from the
			// original shape and do not build up.
			baseHeight = mesh.vertices;
		}
		currentVertices = new Vector3[baseHeight.Length];
	}

	public virtual void Update()
	{
		if (LoopHandler.gameInPause)
		{
			return;
		}
		float dt = Time.deltaTime;
		if (dt > 0.0625f)
		{
			dt = 0.0625f;
		}
		timer += dt;
		// The loop starts at index, so vertices below it keep whatever values earlier frames left
		// in currentVertices.
		for (int i = index; i < currentVertices.Length; i++)
		{
			Vector3 vertex = baseHeight[i];
			if (timer < 0.06f)
			{
				if (axis == AXIS_X)
				{
					// Adding the base coordinates to the phase puts vertices at different
					// positions at different points of the wave.
					vertex.x += Mathf.Sin(Time.time * speed + baseHeight[i].x + baseHeight[i].y + baseHeight[i].z) * scale;
				}
				else if (axis == AXIS_Y)
				{
					vertex.y += Mathf.Sin(Time.time * speed + baseHeight[i].x + baseHeight[i].y + baseHeight[i].z) * scale;
				}
				else if (axis == AXIS_Z)
				{
					vertex.z += Mathf.Sin(Time.time * speed + baseHeight[i].x + baseHeight[i].y + baseHeight[i].z) * scale;
				}
			}
			else
			{
				// Once 0.06 s has built up, this vertex becomes the new starting index and the
				// timer restarts.
				index = i;
				timer = 0f;
				if (axis == AXIS_X)
				{
					vertex.x += Mathf.Sin(Time.time * speed + baseHeight[i].x + baseHeight[i].y + baseHeight[i].z) * (scale * 2);
				}
				else if (axis == AXIS_Y)
				{
					vertex.y += Mathf.Sin(Time.time * speed + baseHeight[i].x + baseHeight[i].y + baseHeight[i].z) * (scale * 2);
				}
				else if (axis == AXIS_Z)
				{
					vertex.z += Mathf.Sin(Time.time * speed + baseHeight[i].x + baseHeight[i].y + baseHeight[i].z) * (scale * 2);
				}
			}
			currentVertices[i] = vertex;
		}
		if (index >= currentVertices.Length)
		{
			index = 0;
		}
		// The whole array is assigned, including the entries below index that were not recomputed
		// this frame.
		mesh.vertices = currentVertices;
	}
}
