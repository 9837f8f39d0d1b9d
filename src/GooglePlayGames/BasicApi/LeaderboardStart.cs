/*
 * Leaderboard start points: top scores or centered on the player.
 */
namespace GooglePlayGames.BasicApi
{
	public enum LeaderboardStart
	{
		TopScores = 1, 
		PlayerCentered = 2
	}
}
