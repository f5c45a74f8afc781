using System;
using UnityEngine;

/// <summary>
/// Schedules the game's local notifications by id: a new one replaces the one with the same id,
/// and a negative delay makes it due at once. Nothing is scheduled while the player has turned
/// notifications off.
/// </summary>
public class NotificationManager
{
    public static NotificationManager instance = new NotificationManager();

    public void SetNotification(int id, int delaySeconds, string title, string text, Color color, bool sound, bool vibrate)
    {
        if (PlayerPrefs.HasKey(PlayerPrefKeys.ActiveNotifications) && PlayerPrefs.GetInt(PlayerPrefKeys.ActiveNotifications) != 1)
            return;

        LocalNotification.notifications.RemoveAll(x => x.Id == id);
        LocalNotification.notifications.Add(new LocalNotification.Notification()
        {
            Id = id,
            Time = DateTime.Now.AddSeconds(delaySeconds),
            Title = title,
            Text = text,
            Color = color,
            Sound = sound,
            Vibrate = vibrate
        });
    }
}
