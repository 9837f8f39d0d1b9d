// Stand-in for the Google Play Games plugin's Nearby endpoint (named by IDiscoveryListener only).
namespace GooglePlayGames.BasicApi.Nearby
{
	public struct EndpointDetails
	{
	}
}
