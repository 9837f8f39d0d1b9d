// Stand-in for UnityEngine.GUILayoutOption: a size asked of the layout, which lays nothing out.
namespace UnityEngine
{
	public class GUILayoutOption
	{
		internal GUILayoutOption()
		{
		}
	}
}
