// Until src/MainMenu.cs builds (it needs the menus): the one MainMenu member LifeCounter calls, copied
// from it, so that LifeCounter builds. Delete this file when MainMenu.cs joins the build.
using System;
using System.Collections;

public class MainMenu
{
	private const string LIVES_PUSH_KEY = "LIVES_PUSH_KEY";
	private const string LIVES_PUSH_VALUE = "LIVES_PUSH_VALUE";

	public static void ScheduleLivesRegeneratedPush(float seconds)
	{
		Hashtable scheduleMessage = new Hashtable();
		string key = LIVES_PUSH_KEY;
		string value = LIVES_PUSH_VALUE;
		scheduleMessage[key] = value;
		
		PushNotificationManager.Instance.CancelScheduledNotification(key, value, PushNotificationManager.LocalNotifGroup.DontGroup);
		DateTime at = DateTime.Now + TimeSpan.FromSeconds(seconds);
		PushNotificationManager.Instance.ScheduleLocalNotification(at, 
			LanguageManager.Instance.Text[1], LanguageManager.Instance.Text[4], scheduleMessage,
			PushNotificationManager.LocalNotifGroup.Retention);
	}
}
