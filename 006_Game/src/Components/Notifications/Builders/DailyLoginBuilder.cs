using System;
using System.Collections.Generic;
using System.Linq;
using Game.DataTables;
using Ixtarex;
using Ixtarex.Aspects;
using Ixtarex.Engine;

namespace Game.Components.Notifications.Builders {
    /// <summary>
    /// Both the daily scheduling and the login handler build from this each call and expect an
    /// entry with Identifier "1".
    /// </summary>
    public class DailyLoginBuilder : INotificationDataBuilder {
        const string giftID = "GiftAvailable";

        /// <summary>
        /// The gift reminder "1": tomorrow at the daily-login row's time of day, in its group.
        /// </summary>
        public List<NotificationData> BuildNotifications(List<NotificationData> data) {
            NotificationData row = data.First(x => x.Setting == Setting.DAILY_LOGIN);
            return new List<NotificationData> {
                new NotificationData {
                    Id = "1",
                    LocID = giftID,
                    NotificationGroup = row.Group,
                    Setting = Setting.DAILY_LOGIN,
                    Fire = new NotificationTrigger { Date = BuildTime(data).Date.AddDays(1), TimeOfDay = TimeOfDay(row) },
                },
            };
        }

        /// <summary>
        /// Today at the daily-login row's time of day (its first trigger's, else midnight).
        /// </summary>
        public DateTimeOffset BuildTime(List<NotificationData> data) {
            return DateTimeOffset.Now.Date + TimeOfDay(data.First(x => x.Setting == Setting.DAILY_LOGIN));
        }

        static TimeSpan TimeOfDay(NotificationData row) {
            return row.Fire?.TimeOfDay ?? TimeSpan.Zero;
        }
    }
}
