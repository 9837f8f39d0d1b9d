/*
 * Internal factory for the PInvoke platform configuration and for a TokenClient.
 */
namespace GooglePlayGames
{
	internal interface IClientImpl
	{
		GooglePlayGames.Native.PInvoke.PlatformConfiguration CreatePlatformConfiguration();
	    
		TokenClient CreateTokenClient();
	}
}
