// Stand-in for UnityEngine.SpriteRenderer: a coloured rectangle of a size (placeholder art); its bounds follow the size.
namespace UnityEngine
{
	public class SpriteRenderer : Renderer
	{
		public Color color = Color.white;
		public Vector2 size = Vector2.one;

		internal override bool TryGetLocalBounds(out Bounds bounds)
		{
			bounds = new Bounds(Vector3.zero, new Vector3(size.x, size.y, 0f));
			return true;
		}
	}
}
