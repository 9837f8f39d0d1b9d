// Stand-in for UnityEngine.SocialPlatforms.IScore: one player's score on a leaderboard.
using System;

namespace UnityEngine.SocialPlatforms
{
	public interface IScore
	{
		string leaderboardID { get; set; }
		long value { get; set; }
		string userID { get; }
		DateTime date { get; }
		string formattedValue { get; }
		int rank { get; }

		void ReportScore(Action<bool> callback);
	}
}
