// Stand-in only: the size of a text as the stand-in's monospace font sets it.
namespace UnityEngine
{
	/// <summary>
	/// Every glyph is half a unit wide and every line one unit high, centred on the object.
	/// </summary>
	internal static class TextBounds
	{
		internal const float GlyphWidth = 0.5f;

		internal static Bounds Measure(string text, Vector3 scale)
		{
			int longest = 0;
			string[] lines = (text ?? "").Replace("\r\n", "\n").Split('\n');
			foreach(string line in lines)
			{
				if(line.Length > longest)
				{
					longest = line.Length;
				}
			}
			var size = new Vector3(longest * GlyphWidth * scale.x, lines.Length * scale.y, 0f);
			return new Bounds(Vector3.zero, size);
		}
	}
}
