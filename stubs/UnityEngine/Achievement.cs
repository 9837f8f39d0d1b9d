// Stand-in for UnityEngine.SocialPlatforms.Impl.Achievement: progress kept by the local platform.
namespace UnityEngine.SocialPlatforms.Impl
{
	public class Achievement : IAchievement
	{
		public string id { get; internal set; }
		public double percentCompleted { get; internal set; }

		public bool completed
		{
			get { return percentCompleted >= 100.0; }
		}
	}
}
