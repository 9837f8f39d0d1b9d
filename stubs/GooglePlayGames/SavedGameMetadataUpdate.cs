// Stand-in for the Google Play Games plugin's saved-game metadata update (named by ISavedGameClient only).
namespace GooglePlayGames.BasicApi.SavedGame
{
	public struct SavedGameMetadataUpdate
	{
	}
}
