// Stand-in for UnityEngine.Rect (real math, only the members this project calls).
namespace UnityEngine
{
	/// <summary>
	/// An axis-aligned rectangle given by its corner (x, y) and its width and height.
	/// </summary>
	public struct Rect
	{
		private float xValue;
		private float yValue;
		private float widthValue;
		private float heightValue;

		public Rect(float x, float y, float width, float height)
		{
			xValue = x;
			yValue = y;
			widthValue = width;
			heightValue = height;
		}

		public float x { get { return xValue; } }
		public float y { get { return yValue; } }
		public float width { get { return widthValue; } }
		public float height { get { return heightValue; } }
	}
}
