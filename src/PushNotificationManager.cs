using System;
using System.Collections;
using UnityEngine;

/// <summary>
/// Scene singleton that schedules and cancels the device's local notifications through its plugin.
/// </summary>
public class PushNotificationManager : MonoBehaviour
{
	public enum LocalNotifGroup
	{
		DontGroup,
		Retention
	}

	private static PushNotificationManager instance;

	private readonly IPushNotificationPlugin plugin = new LocalNotificationsPlugin();

	public static PushNotificationManager Instance
	{
		get
		{
			if(instance == null)
			{
				instance = FindObjectOfType(typeof(PushNotificationManager)) as PushNotificationManager;
			}
			return instance;
		}
	}

	public void Init()
	{
		plugin.Init();
	}

	/// <summary>
	/// The player leaves the game: the come-back notifications are scheduled anew.
	/// </summary>
	private void OnApplicationPause(bool paused)
	{
		if(paused)
		{
			MainMenu.ScheduleRetentionPushNotifications();
		}
	}

	public void ScheduleLocalNotification(DateTime time, string title, string message, IDictionary payload, LocalNotifGroup group = LocalNotifGroup.DontGroup)
	{
		plugin.ScheduleLocalNotification(time, title, message, payload, group);
	}

	/// <summary>
	/// Cancels the notifications whose payload holds the key (with that value, unless null).
	/// </summary>
	public void CancelScheduledNotification(string key, string value = null, LocalNotifGroup group = LocalNotifGroup.DontGroup)
	{
		plugin.CancelScheduledNotification(key, value, group);
	}
}
