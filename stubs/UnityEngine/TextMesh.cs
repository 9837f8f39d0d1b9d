// Stand-in for UnityEngine.TextMesh: a text whose renderer's bounds follow its length.
namespace UnityEngine
{
	[RequireComponent(typeof(MeshRenderer))]
	public class TextMesh : Component
	{
		public string text = "";
		public float characterSize = 1f;
		public Color color = Color.white;

		internal override bool TryGetLocalBounds(out Bounds bounds)
		{
			bounds = TextBounds.Measure(text, new Vector3(characterSize, characterSize, 1f));
			return true;
		}
	}
}
