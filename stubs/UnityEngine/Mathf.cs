// Stand-in for UnityEngine.Mathf (real math, only the members this project calls).
using System;

namespace UnityEngine
{
	/// <summary>
	/// Float versions of the System.Math functions, with Unity's rounding and clamping rules.
	/// </summary>
	public static class Mathf
	{
		public const float PI = 3.14159274f;
		public const float Deg2Rad = PI / 180f;

		public static float Abs(float f) { return Math.Abs(f); }
		public static float Min(float a, float b) { return a < b ? a : b; }
		public static float Max(float a, float b) { return a > b ? a : b; }
		public static float Pow(float f, float p) { return (float)Math.Pow(f, p); }
		public static float Tan(float f) { return (float)Math.Tan(f); }

		/// <summary>
		/// 1 for zero and positive numbers, -1 for negative ones.
		/// </summary>
		public static float Sign(float f) { return f >= 0f ? 1f : -1f; }

		public static float Floor(float f) { return (float)Math.Floor(f); }
		public static float Ceil(float f) { return (float)Math.Ceiling(f); }
		public static int FloorToInt(float f) { return (int)Math.Floor(f); }
		public static int CeilToInt(float f) { return (int)Math.Ceiling(f); }

		/// <summary>
		/// Rounds to the nearest whole number; halves go to the even one (2.5 gives 2).
		/// </summary>
		public static float Round(float f) { return (float)Math.Round(f); }

		/// <summary>
		/// Rounds like Round and converts to int.
		/// </summary>
		public static int RoundToInt(float f) { return (int)Math.Round(f); }

		public static float Clamp(float value, float min, float max)
		{
			if (value < min)
			{
				return min;
			}
			if (value > max)
			{
				return max;
			}
			return value;
		}

		/// <summary>
		/// The value clamped to 0..1 (used by the Lerp functions).
		/// </summary>
		internal static float Clamp01(float value)
		{
			if (value < 0f)
			{
				return 0f;
			}
			if (value > 1f)
			{
				return 1f;
			}
			return value;
		}

		/// <summary>
		/// Interpolates from a to b with t clamped to 0..1.
		/// </summary>
		public static float Lerp(float a, float b, float t)
		{
			return a + (b - a) * Clamp01(t);
		}
	}
}
