using UnityEngine;
using System;

public static class Helper {

	/// <summary>
	/// Swaps arguments
	/// </summary>
	/// <typeparam name="T">The 1st type parameter.</typeparam>
	/// <param name="a">The first value.</param>
	/// <param name="b">The second value.</param>
	public static void Swap<T>(ref T a, ref T b) {
		T temp = a;
		a = b;
		b = temp;
	}

	/// <summary>
	/// Converts unix time stamp to date-time
	/// </summary>
	/// <returns>The DateTime object</returns>
	/// <param name="unixTimeStamp">Unix time stamp</param>
    public static DateTime UnixMillisecondsToDateTime(long unixTimeStamp) {
        // Treats the value as milliseconds since the Unix epoch in UTC, so 1000 gives 1970-01-01
        // 00:00:01 UTC.
        System.DateTime dtDateTime = new DateTime(1970, 1, 1, 0, 0, 0, 0, System.DateTimeKind.Utc);
        dtDateTime = dtDateTime.AddMilliseconds(unixTimeStamp);
        return dtDateTime;
    }
	public static DateTime UnixTimeStampToDateTime(long unixTimeStamp) {
		System.DateTime dtDateTime = new DateTime(1970, 1, 1, 0, 0, 0, 0, System.DateTimeKind.Utc);
		// Seconds since the epoch; 86400 gives 1970-01-02 00:00:00 UTC.
		dtDateTime = dtDateTime.AddSeconds(unixTimeStamp);
		return dtDateTime;
	}

	/// <summary>
	/// Converts date-time to unix time stamp
	/// </summary>
	/// <returns>The unix time stamp</returns>
	/// <param name="date">Date-time object</param>
	public static long UnixTimestampFromDateTime(DateTime date)
	{
		// Ticks ignore Kind, so a local DateTime is turned to UTC first; an Unspecified one is
		// taken as UTC.
		long unixTimestamp = (date.Kind == DateTimeKind.Local ? date.ToUniversalTime() : date).Ticks - new DateTime(1970, 1, 1).Ticks;
		// Integer division truncates toward zero, dropping fractions of a second; a date before
		// 1970 rounds up toward zero.
		unixTimestamp /= TimeSpan.TicksPerSecond;
		return unixTimestamp;
	}
}
