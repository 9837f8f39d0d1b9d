// Stand-in for the Google Play Games plugin's response status (named by IEventsClient only; no value is read).
namespace GooglePlayGames.BasicApi
{
	public enum ResponseStatus
	{
	}
}
