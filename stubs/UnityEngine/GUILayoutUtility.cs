// Stand-in for UnityEngine.GUILayoutUtility: nothing is laid out, so the last rect is empty.
namespace UnityEngine
{
	public static class GUILayoutUtility
	{
		public static Rect GetLastRect()
		{
			return new Rect(0f, 0f, 0f, 0f);
		}
	}
}
