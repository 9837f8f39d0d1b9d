// Stand-in for UnityEngine.SocialPlatforms.UserState: the local player is always online.
namespace UnityEngine.SocialPlatforms
{
	public enum UserState
	{
		Online
	}
}
