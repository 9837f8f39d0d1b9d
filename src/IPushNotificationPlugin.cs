/*
 * Platform contract for push and local notifications: initialize, set the badge count, schedule or
 * cancel local notifications tagged with a LocalNotifGroup, read device time zone, country and ID,
 * and get the received payloads.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public interface IPushNotificationPlugin
{
    void Init();
    void SetBadgeCounter(int count);
    void ScheduleLocalNotification(System.DateTime time, string title, string message, IDictionary payload, PushNotificationManager.LocalNotifGroup type = default(PushNotificationManager.LocalNotifGroup));
    /// <summary>
    /// Cancellation has two forms, by a key with an optional value that defaults to null, or by a
    /// whole payload; in both, the group defaults to default(LocalNotifGroup).
    /// </summary>
    void CancelScheduledNotification(string key, string value = null, PushNotificationManager.LocalNotifGroup type = default(PushNotificationManager.LocalNotifGroup));
    void CancelScheduledNotification(IDictionary payload, PushNotificationManager.LocalNotifGroup type = default(PushNotificationManager.LocalNotifGroup));
    string GetTimeZoneID();
    string GetCountry();
    string GetDeviceID();
    IDictionary[] GetPayload();
}
