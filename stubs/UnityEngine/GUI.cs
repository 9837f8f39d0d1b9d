// Stand-in for UnityEngine.GUI: the skin, and the clicks the host injects on labels (nothing is drawn).
using System.Collections.Generic;

namespace UnityEngine
{
	public static class GUI
	{
		private static readonly List<KeyValuePair<string, int>> clicks = new List<KeyValuePair<string, int>>();

		public static GUISkin skin = new GUISkin();

		/// <summary>
		/// Stand-in only: the next frame's OnGUI sees one click on the control with this label.
		/// </summary>
		internal static void InjectClick(string label)
		{
			clicks.Add(new KeyValuePair<string, int>(label, Time.frameCount + 1));
		}

		/// <summary>
		/// True once for a click injected on the label for this frame; clicks of past frames are dropped.
		/// </summary>
		internal static bool TakeClick(string label)
		{
			clicks.RemoveAll(delegate(KeyValuePair<string, int> c) { return c.Value < Time.frameCount; });
			int i = clicks.FindIndex(delegate(KeyValuePair<string, int> c) { return c.Key == label && c.Value == Time.frameCount; });
			if(i < 0)
			{
				return false;
			}
			clicks.RemoveAt(i);
			return true;
		}
	}
}
