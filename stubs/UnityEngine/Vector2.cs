// Stand-in for UnityEngine.Vector2 (real math, only the members this project calls).
using System;

namespace UnityEngine
{
	/// <summary>
	/// A 2D vector or point; converts implicitly to and from Vector3 (z is dropped or set to 0).
	/// </summary>
	public struct Vector2
	{
		public float x;
		public float y;

		public Vector2(float x, float y)
		{
			this.x = x;
			this.y = y;
		}

		public static Vector2 zero { get { return new Vector2(0f, 0f); } }
		public static Vector2 one { get { return new Vector2(1f, 1f); } }

		/// <summary>
		/// This vector scaled to length 1, or zero when its length is 1e-5 or less.
		/// </summary>
		public Vector2 normalized
		{
			get
			{
				float m = (float)Math.Sqrt(x * x + y * y);
				if (m > 1e-5f)
				{
					return new Vector2(x / m, y / m);
				}
				return zero;
			}
		}

		public static Vector2 operator +(Vector2 a, Vector2 b) { return new Vector2(a.x + b.x, a.y + b.y); }
		public static Vector2 operator -(Vector2 a, Vector2 b) { return new Vector2(a.x - b.x, a.y - b.y); }
		public static Vector2 operator -(Vector2 a) { return new Vector2(-a.x, -a.y); }
		public static Vector2 operator *(Vector2 a, float d) { return new Vector2(a.x * d, a.y * d); }
		public static Vector2 operator *(float d, Vector2 a) { return new Vector2(a.x * d, a.y * d); }

		public static implicit operator Vector3(Vector2 v) { return new Vector3(v.x, v.y, 0f); }
		public static implicit operator Vector2(Vector3 v) { return new Vector2(v.x, v.y); }
	}
}
