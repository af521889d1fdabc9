/*
 * Debug toggle: switching it on stores the flag and asks the saved notification state to run its
 * save-loaded handling again. Switching it off only stores the flag.
 */
using Game.Components.Notifications;
using Ixtarex.Engine.UI.Diagnostics;

namespace Game.Components.Notifications
{
    public class NotificationCheats
    {
        private static bool triggerAvailableNotificationsAfter10Sec;

        [Debug("Debug")]
        public static bool TriggerAvailableNotificationsAfter10Sec
        {
            get => triggerAvailableNotificationsAfter10Sec;
            set {
                triggerAvailableNotificationsAfter10Sec = value;

                if (value)
                {
                    PlayerSave.Instance.Notification.OnSaveLoaded();
                }
            }
        }
    }
}
