// Stand-in for UnityEngine.Random (real math, only the members this project calls).
namespace UnityEngine
{
	/// <summary>
	/// Pseudo-random numbers from one shared System.Random (main thread only, as in Unity).
	/// </summary>
	public static class Random
	{
		private static readonly System.Random generator = new System.Random();

		/// <summary>
		/// A float in [0, 1], both ends included.
		/// </summary>
		public static float value
		{
			get { return generator.Next(0, 16777217) / 16777216f; }
		}

		/// <summary>
		/// A float in [min, max], both ends included.
		/// </summary>
		public static float Range(float min, float max)
		{
			return min + (max - min) * value;
		}

		/// <summary>
		/// An int from min up to but excluding max; min when the two are equal. With max below min
		/// the result lies in (max, min].
		/// </summary>
		public static int Range(int min, int max)
		{
			if (min < max)
			{
				return generator.Next(min, max);
			}
			if (min > max)
			{
				return (int)(min - (long)(generator.NextDouble() * ((long)min - max)));
			}
			return min;
		}
	}
}
