// Stand-in for UnityEngine.Screen: a 720x1280 portrait phone unless the host sets another size.
namespace UnityEngine
{
	public static class Screen
	{
		public static int width = 720;
		public static int height = 1280;
	}
}
