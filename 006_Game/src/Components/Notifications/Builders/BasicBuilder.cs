using System;
using System.Collections.Generic;
using System.Linq;
using Game.DataTables;
using Ixtarex;
using Ixtarex.Aspects;
using Ixtarex.Engine;

namespace Game.Components.Notifications.Builders {
    public class BasicBuilder : INotificationDataBuilder {
        /// <summary>
        /// The rows as they are scheduled now: a relative row (one with no first trigger) falls due
        /// its TimeToTrigger seconds and its Offset after now.
        /// </summary>
        public List<NotificationData> BuildNotifications(List<NotificationData> data) {
            DateTime now = DateTime.Now;
            return data.Select(row => row.Fire != null ? row : new NotificationData {
                Id = row.Identifier,
                LocID = row.Message,
                NotificationGroup = row.Group,
                Setting = row.Setting,
                Fire = new NotificationTrigger { Date = now.Date, TimeOfDay = now.TimeOfDay + TimeSpan.FromSeconds(row.TimeToTrigger) + row.Offset },
                Time = row.Time,
                Third = row.Third,
            }).ToList();
        }
    }
}
