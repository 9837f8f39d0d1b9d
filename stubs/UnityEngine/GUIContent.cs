// Stand-in for UnityEngine.GUIContent: the text of an IMGUI control (image and tooltip are not kept).
namespace UnityEngine
{
	public class GUIContent
	{
		public string text;

		public GUIContent(string text, Texture image, string tooltip)
		{
			this.text = text;
		}
	}
}
