// Stand-in for UnityEngine.SocialPlatforms.GameCenter.GameCenterPlatform: only the completion banner switch.
namespace UnityEngine.SocialPlatforms.GameCenter
{
	public class GameCenterPlatform
	{
		/// <summary>
		/// While set, the local platform logs a banner when an achievement is completed.
		/// </summary>
		public static void ShowDefaultAchievementCompletionBanner(bool value)
		{
			Social.ShowCompletionBanner = value;
		}
	}
}
