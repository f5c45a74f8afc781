using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// The device's local notifications. This host shows none: each notification is kept with the
/// time it is due, so it can be read back. A notification whose time has come counts as shown.
/// </summary>
public static class LocalNotification
{
    public class Notification
    {
        public int Id;
        public DateTime Time;
        public string Title;
        public string Text;
        public Color Color;
        public bool Sound;
        public bool Vibrate;
    }

    public static List<Notification> notifications = new List<Notification>();

    /// <summary>
    /// Clears the notifications already shown; the ones still due stay scheduled.
    /// </summary>
    public static void ClearNotifications()
    {
        notifications.RemoveAll(x => x.Time <= DateTime.Now);
    }
}
