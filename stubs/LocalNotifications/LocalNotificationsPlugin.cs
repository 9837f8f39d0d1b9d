// Stand-in for the device's local-notification plugin (an IPushNotificationPlugin, built into the game's
// assembly): keeps and logs the scheduled and the cancelled notifications.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using UnityEngine;

public class LocalNotificationsPlugin : IPushNotificationPlugin
{
	public class Notification
	{
		public DateTime Time;
		public string Title;
		public string Message;
		public IDictionary Payload;
		public PushNotificationManager.LocalNotifGroup Group;
	}

	/// <summary>
	/// Kept in memory only (static lists): a Host.Reset leaves them, the process's end loses them.
	/// </summary>
	public static readonly List<Notification> Scheduled = new List<Notification>();
	public static readonly List<Notification> Cancelled = new List<Notification>();

	private int badgeCounter;

	public void Init()
	{
		Debug.Log("Notifications: ready");
	}

	public void SetBadgeCounter(int count)
	{
		badgeCounter = count;
	}

	public void ScheduleLocalNotification(DateTime time, string title, string message, IDictionary payload, PushNotificationManager.LocalNotifGroup type = default(PushNotificationManager.LocalNotifGroup))
	{
		var n = new Notification();
		n.Time = time;
		n.Title = title;
		n.Message = message;
		n.Payload = payload;
		n.Group = type;
		Scheduled.Add(n);
		Debug.Log("Notifications: scheduled at " + time + ": " + title + ": " + message);
	}

	/// <summary>
	/// Cancels the notifications whose payload has the key (with that value, unless it is null); the
	/// group only sorts notifications on the device, so any group matches.
	/// </summary>
	public void CancelScheduledNotification(string key, string value = null, PushNotificationManager.LocalNotifGroup type = default(PushNotificationManager.LocalNotifGroup))
	{
		foreach(Notification n in Scheduled.ToArray())
		{
			if(n.Payload != null && n.Payload.Contains(key) && (value == null || value.Equals(n.Payload[key])))
			{
				Scheduled.Remove(n);
				Cancelled.Add(n);
				Debug.Log("Notifications: cancelled " + n.Title + ": " + n.Message);
			}
		}
	}

	public void CancelScheduledNotification(IDictionary payload, PushNotificationManager.LocalNotifGroup type = default(PushNotificationManager.LocalNotifGroup))
	{
		foreach(DictionaryEntry entry in payload)
		{
			CancelScheduledNotification((string)entry.Key, (string)entry.Value, type);
		}
	}

	public string GetTimeZoneID()
	{
		return TimeZoneInfo.Local.Id;
	}

	public string GetCountry()
	{
		return RegionInfo.CurrentRegion.TwoLetterISORegionName;
	}

	public string GetDeviceID()
	{
		return Environment.MachineName;
	}

	/// <summary>
	/// The payloads of the notifications that opened the game: none, as nothing is shown here.
	/// </summary>
	public IDictionary[] GetPayload()
	{
		return new IDictionary[0];
	}
}
