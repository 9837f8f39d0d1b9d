// Stand-in for UnityEngine.Time: every clock follows the frames that Host runs.
namespace UnityEngine
{
	public static class Time
	{
		public static float deltaTime { get; private set; }
		public static float time { get; private set; }
		public static float realtimeSinceStartup { get; private set; }
		public static float timeSinceLevelLoad { get; private set; }
		public static int frameCount { get; private set; }

		internal static void Advance(float delta)
		{
			deltaTime = delta;
			time += delta;
			// Real time here only follows frame deltas; Unity reads the wall clock.
			realtimeSinceStartup += delta;
			timeSinceLevelLoad += delta;
			frameCount++;
		}

		internal static void Reset()
		{
			deltaTime = 0f;
			time = 0f;
			realtimeSinceStartup = 0f;
			timeSinceLevelLoad = 0f;
			frameCount = 0;
		}
	}
}
