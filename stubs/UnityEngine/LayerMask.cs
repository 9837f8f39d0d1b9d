// Stand-in for UnityEngine.LayerMask: the layer names of the project settings (Unity's built-in layers, then
// the project's "Menu" layer named by the code); an unknown name is -1, as in Unity.
using System;

namespace UnityEngine
{
	public struct LayerMask
	{
		private static readonly string[] names = { "Default", "TransparentFX", "Ignore Raycast", "", "Water", "UI", "", "", "Menu" };

		public static int NameToLayer(string layerName)
		{
			return Array.IndexOf(names, layerName);
		}
	}
}
