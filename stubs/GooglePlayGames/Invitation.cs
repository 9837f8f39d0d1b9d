// Stand-in for the Google Play Games plugin's multiplayer invitation (named by InvitationReceivedDelegate only).
namespace GooglePlayGames.BasicApi.Multiplayer
{
	public class Invitation
	{
	}
}
