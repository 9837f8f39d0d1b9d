using GooglePlayGames;

/// <summary>
/// Starts Google's services: Google Play Games becomes the platform behind Social.
/// </summary>
public static class GoogleServicesHelper
{
	public static void Initialize()
	{
		PlayGamesPlatform.Activate();
	}
}
