using System.Collections.Generic;
using System.Linq;
using Game.Components.Notifications.Builders;
using Game.DataTables;
using Ixtarex.Engine;

namespace Game.Components.Notifications
{
    /// <summary>
    /// The notifications of the table besides the daily login (time-limited challenges and events,
    /// lives, come back...): scheduled only while the player has their group on.
    /// </summary>
    public sealed partial class NotificationController
    {
        private IEnumerable<NotificationData> BuildTLCandTLE()
        {
            return new BasicBuilder().BuildNotifications(NotificationData.Where(data => data.Setting != Setting.DAILY_LOGIN && IsGroupOn(data.Group)).ToList());
        }

        /// <summary>
        /// Cancels the pending notifications of the groups the player has turned off.
        /// </summary>
        private void CheckTLCandTLE()
        {
            foreach (var data in NotificationData.Where(data => data.Setting != Setting.DAILY_LOGIN && !IsGroupOn(data.Group)))
                NativeNotificationController.CancelLocalNotification(data.Identifier);
        }

        /// <summary>
        /// The third trigger, like the second, may go after the previous one.
        /// </summary>
        private void WithThirdTrigger(NotificationData data, LocalNotificationBuilder localNotification)
        {
            localNotification.AddSecondTrigger(data.Third.Date, data.Third.TimeOfDay, data.Third.IsRepeating,
                data.Third.GoAfterPrevious);
        }

        /// <summary>
        /// A loaded save may change the player's run and segmentation: the notifications are
        /// scheduled again.
        /// </summary>
        public void OnSaveLoaded()
        {
            ScheduleLocalNotifications();
        }

        public bool IsGroupOn(NotificationGroup group)
        {
            return CacheData.NotificationPreferences.TryGetValue(group, out bool enabled) && enabled;
        }
    }
}
