// Stand-in for UnityEngine.SocialPlatforms.Impl.Score: a score kept by the local platform.
using System;

namespace UnityEngine.SocialPlatforms.Impl
{
	public class Score : IScore
	{
		public string leaderboardID { get; set; }
		public long value { get; set; }
		public string userID { get; internal set; }
		public DateTime date { get; internal set; }
		public int rank { get; internal set; }

		public string formattedValue
		{
			get { return value.ToString(); }
		}

		public void ReportScore(Action<bool> callback)
		{
			Social.ReportScore(value, leaderboardID, callback);
		}
	}
}
