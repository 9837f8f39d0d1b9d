// Stand-in for the Google Play Games plugin's event (named by IEventsClient only).
namespace GooglePlayGames.BasicApi.Events
{
	public interface IEvent
	{
	}
}
