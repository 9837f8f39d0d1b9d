// Stand-in for UnityEngine.SocialPlatforms.IAchievement: the local player's progress on an achievement.
namespace UnityEngine.SocialPlatforms
{
	public interface IAchievement
	{
		string id { get; }
		double percentCompleted { get; }
		bool completed { get; }
	}
}
