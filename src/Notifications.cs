/*
 * Notification helpers. TimeMillis counts whole milliseconds from Utils.UnixStartTime to a
 * DateTime, truncating any fraction, and Integration.Update calls RemoveAllLocalNotifications
 * every frame.
 */
using System;
using SimpleJson;
using UnityEngine;

public static class Notifications
{
    static DateTime Jan1st1970 = Utils.UnixStartTime;

    public static void Initialize()
    {
    }

    public static void ScheduleLocalNotification(DateTime when, string body, string title)
    {
    }

    public static long TimeMillis(DateTime d)
    {
        return (long)(d - Jan1st1970).TotalMilliseconds;
    }

    public static void SendNotification(long when, string subject, string message)
    {
    }

    public static void RemoveAllLocalNotifications()
    {
    }
}
