// Stand-in for UnityEngine.Touch: one finger on the screen, in pixels.
namespace UnityEngine
{
	public struct Touch
	{
		public int fingerId;
		public Vector2 position;
		public TouchPhase phase;
	}
}
