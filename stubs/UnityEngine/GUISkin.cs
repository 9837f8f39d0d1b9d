// Stand-in for UnityEngine.GUISkin: the default styles of the controls.
namespace UnityEngine
{
	public class GUISkin
	{
		public GUIStyle button = new GUIStyle();
		public GUIStyle textField = new GUIStyle();
		public GUIStyle label = new GUIStyle();
		public GUIStyle toggle = new GUIStyle();
	}
}
