// Stand-in for UnityEngine.SocialPlatforms.ILocalUser: the player of this device, who signs in.
using System;

namespace UnityEngine.SocialPlatforms
{
	public interface ILocalUser : IUserProfile
	{
		bool authenticated { get; }

		void Authenticate(Action<bool> callback);
	}
}
