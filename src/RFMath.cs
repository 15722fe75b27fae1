using UnityEngine;

// Math helpers.
public class RFMath
{
	public static readonly Quaternion kQuatYUp = Quaternion.identity;		// upright: local up is world Y

	private const float kEpsilon = 0.00001f;

	public static bool ApproxEquals(float a, float b)
	{
		return Mathf.Abs(a - b) < kEpsilon;
	}

	// signed angle in radians turning a into b about the Y axis (positive turns forward toward right)
	public static float AngleBetween(Vector3 a, Vector3 b)
	{
		float magnitudes = a.magnitude * b.magnitude;
		if (ApproxEquals(magnitudes, 0.0f))
		{
			return 0.0f;
		}
		float angle = Mathf.Acos(Mathf.Clamp(Vector3.Dot(a, b) / magnitudes, -1.0f, 1.0f));
		if (Vector3.Cross(a, b).y < 0.0f)
		{
			angle = -angle;
		}
		return angle;
	}

	// the plane through the transform's position, facing along its forward axis
	public static Plane CalculatePlaneFromTransform(Transform t)
	{
		Vector3 normal = t.forward;
		return new Plane(normal, -Vector3.Dot(normal, t.position));
	}
}
