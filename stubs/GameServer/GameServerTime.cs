// Stand-in for the game server's time service: answers this machine's clock.
using System;

public static class GameServerTime
{
	/// <summary>
	/// Stand-in only, for tests: how far the server's clock is ahead of this machine's.
	/// </summary>
	public static TimeSpan Offset;

	public static void Request(Action<DateTime> onTime)
	{
		onTime(DateTime.Now + Offset);
	}
}
