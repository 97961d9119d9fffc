/*
 * Caches a block's transform and renderers; Init fills the transform and, when the object has one,
 * its own renderer.
 */
using UnityEngine;

public class BlockInfo : MonoBehaviour
{
	public bool hasBeenVisible;

	public Transform blockTransform;

	public MeshRenderer blockRenderer;

	public MeshRenderer blockObject01Renderer;

	public MeshRenderer blockObject02Renderer;

	public virtual void Init()
	{
		blockTransform = transform;
		if (renderer != null)
		{
			blockRenderer = (MeshRenderer)renderer;
		}
	}
}
