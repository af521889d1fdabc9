/*
 * Holds the saved notification state: each group's on or off choice and the stamped daily-login
 * time.
 */
using System;
using System.Collections.Generic;
using Game.DataTables;

namespace Game.Components.Notifications {
    public class NotificationControllerSaveData {
        public Dictionary<NotificationGroup, bool> NotificationPreferences { get; set; }
        public DateTimeOffset DailyLoginNotificationTime { get; set; }
    }
}
