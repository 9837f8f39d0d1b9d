// Stand-in for the Google Play Games plugin's native platform configuration (named by src/GooglePlayGames/IClientImpl.cs only).
namespace GooglePlayGames.Native.PInvoke
{
	public class PlatformConfiguration
	{
	}
}
