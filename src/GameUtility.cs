/*
 * Gives the signed angle in degrees between two vectors, three ways, returning 0 when it is under
 * 0.001°. Slow1 compares xy headings via atan2; the others take an unsigned angle and sign it by
 * the cross product's z.
 */
using System;
using UnityEngine;

[Serializable]
public class GameUtility : MonoBehaviour
{
	public static float ComputeOrientedAngleSlow1(Vector3 vecN1, Vector3 vecN2)
	{
		// 57.29578 is 180/π, converting radians to degrees.
		float angle = 57.29578f * (Mathf.Atan2(vecN1.y, vecN1.x) - Mathf.Atan2(vecN2.y, vecN2.x));
		return (!(Mathf.Abs(angle) > 0.001f)) ? 0f : angle;
	}

	public static float ComputeOrientedAngleSlow2(Vector3 v1, Vector3 v2)
	{
		float angle = Vector3.Angle(v1, v2);
		return (!(Mathf.Abs(angle) > 0.001f)) ? 0f : ((!(Vector3.Cross(v2, v1).z >= 0f)) ? (-angle) : angle);
	}

	public static float ComputeOrientedAngleFast(Vector3 v1, Vector3 v2)
	{
		// Acos of the dot product is the angle only for unit-length inputs.
		float angle = 57.29578f * Mathf.Acos(Vector3.Dot(v1, v2));
		return (!(Mathf.Abs(angle) > 0.001f)) ? 0f : ((!(Vector3.Cross(v2, v1).z >= 0f)) ? (-angle) : angle);
	}
}
