using UnityEngine;
using Xunit;

// The three oriented-angle functions give the signed angle in degrees.
public class GameUtilityTests
{
	[Theory]
	[InlineData(0f, 1f, -90f)]
	[InlineData(0f, -1f, 90f)]
	public void OrientedAnglesAgreeOnSignAndSize(float x, float y, float expected)
	{
		Vector3 from = new Vector3(1, 0, 0);
		Vector3 to = new Vector3(x, y, 0).normalized;

		// all three are positive when turning clockwise, as the sign of (to x from).z
		Assert.Equal(expected, GameUtility.ComputeOrientedAngleSlow1(from, to), 2);
		Assert.Equal(expected, GameUtility.ComputeOrientedAngleSlow2(from, to), 2);
		Assert.Equal(expected, GameUtility.ComputeOrientedAngleFast(from, to), 2);
	}

	[Fact]
	public void SameDirectionGivesZero()
	{
		Vector3 v = new Vector3(0.6f, 0.8f, 0);
		Assert.Equal(0f, GameUtility.ComputeOrientedAngleSlow1(v, v));
		Assert.Equal(0f, GameUtility.ComputeOrientedAngleSlow2(v, v));
	}
}
