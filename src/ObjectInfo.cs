/*
 * Disables an object's mesh renderer when it leaves the camera view, but only after it has been
 * seen at least once.
 */
using UnityEngine;

public class ObjectInfo : MonoBehaviour
{
	public bool hasBeenVisible;

	public Transform blockTransform;

	public MeshRenderer blockRenderer;

	public virtual void Start()
	{
		blockTransform = transform;
		blockRenderer = (MeshRenderer)renderer;
	}

	public virtual void OnBecameVisible()
	{
		if (!hasBeenVisible)
		{
			hasBeenVisible = true;
		}
	}

	public virtual void OnBecameInvisible()
	{
		if (hasBeenVisible)
		{
			blockRenderer.enabled = false;
		}
	}
}
