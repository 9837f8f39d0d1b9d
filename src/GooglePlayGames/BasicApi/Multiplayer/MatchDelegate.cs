/*
 * Callback type that receives a TurnBasedMatch and whether it should auto-launch.
 */
namespace GooglePlayGames.BasicApi.Multiplayer
{
    public delegate void MatchDelegate(TurnBasedMatch match, bool shouldAutoLaunch);
}
