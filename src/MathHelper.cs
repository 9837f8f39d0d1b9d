using UnityEngine;

public static class MathHelper
{
	/// <summary>
	/// The value clamped to [min, max].
	/// </summary>
	public static float Bound(float value, float min, float max)
	{
		return Mathf.Clamp(value, min, max);
	}

	/// <summary>
	/// Linear interpolation that does not clamp t, so it extrapolates outside [0, 1].
	/// </summary>
	public static float LerpNonBounds(float a, float b, float t)
	{
		return a + (b - a) * t;
	}

	public static Vector3 LerpNonBounds(Vector3 a, Vector3 b, float t)
	{
		return a + (b - a) * t;
	}

	public static Vector2 ToVector2(Vector3 v)
	{
		return new Vector2(v.x, v.y);
	}

	public static float Abs(this float value)
	{
		return Mathf.Abs(value);
	}
}
