// Stand-in for UnityEngine.SocialPlatforms.IUserProfile: a player of the social platform.
namespace UnityEngine.SocialPlatforms
{
	public interface IUserProfile
	{
		string id { get; }
		string userName { get; }
		Texture2D image { get; }
		bool isFriend { get; }
		UserState state { get; }
	}
}
