// Stand-in for the Google Play Games plugin's PlayGamesPlatform: Social's local platform stands for it.
using UnityEngine;

namespace GooglePlayGames
{
	public class PlayGamesPlatform
	{
		private static readonly PlayGamesPlatform instance = new PlayGamesPlatform();

		public static PlayGamesPlatform Instance
		{
			get { return instance; }
		}

		/// <summary>
		/// Makes this the platform behind Social; here Social's local platform already is.
		/// </summary>
		public static PlayGamesPlatform Activate()
		{
			Debug.Log("Google Play Games: activated");
			return instance;
		}

		public string GetUserId()
		{
			return Social.localUser.id;
		}
	}
}
