// Stand-in for UnityEngine.GUIStyle: the look of an IMGUI control, kept but never drawn.
namespace UnityEngine
{
	public class GUIStyle
	{
		public GUIStyleState normal = new GUIStyleState();
		public int fontSize;
		public FontStyle fontStyle;
		public float fixedHeight;
		public float fixedWidth;

		public GUIStyle()
		{
		}

		/// <summary>
		/// A copy of the other style.
		/// </summary>
		public GUIStyle(GUIStyle other)
		{
			normal.background = other.normal.background;
			normal.textColor = other.normal.textColor;
			fontSize = other.fontSize;
			fontStyle = other.fontStyle;
			fixedHeight = other.fixedHeight;
			fixedWidth = other.fixedWidth;
		}
	}
}
