// Stand-in for UnityEngine.SocialPlatforms.Impl.LocalUser: this machine's user, signed in on request.
using System;

namespace UnityEngine.SocialPlatforms.Impl
{
	public class LocalUser : ILocalUser
	{
		public string id { get { return Environment.UserName; } }
		public string userName { get { return Environment.UserName; } }
		public Texture2D image { get { return null; } }
		public bool isFriend { get { return false; } }
		public UserState state { get { return UserState.Online; } }
		public bool authenticated { get; private set; }

		/// <summary>
		/// Signing in always succeeds at once; Unity's LocalUser asks the active social platform
		/// instead.
		/// </summary>
		public void Authenticate(Action<bool> callback)
		{
			authenticated = true;
			Debug.Log("Social: " + userName + " signed in");
			if(callback != null)
			{
				callback(true);
			}
		}
	}
}
