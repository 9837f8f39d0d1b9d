/*
 * Leaderboard time spans, numbered 1 to 3 from Daily to AllTime.
 */
namespace GooglePlayGames.BasicApi
{
	public enum LeaderboardTimeSpan
	{
		Daily = 1,
		Weekly = 2,
		AllTime = 3
	}
}
