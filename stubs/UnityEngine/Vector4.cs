// Stand-in for UnityEngine.Vector4 (real math, only the members this project calls).
namespace UnityEngine
{
	/// <summary>
	/// A 4-component vector, used here for homogeneous coordinates with Matrix4x4.
	/// </summary>
	public struct Vector4
	{
		public float x;
		public float y;
		public float z;
		public float w;

		public Vector4(float x, float y, float z, float w)
		{
			this.x = x;
			this.y = y;
			this.z = z;
			this.w = w;
		}
	}
}
