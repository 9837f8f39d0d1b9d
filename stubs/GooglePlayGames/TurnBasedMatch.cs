// Stand-in for the Google Play Games plugin's turn-based match (named by MatchDelegate only).
namespace GooglePlayGames.BasicApi.Multiplayer
{
	public class TurnBasedMatch
	{
	}
}
