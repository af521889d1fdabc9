/*
 * Holds one notification's configuration. Id, LocID and NotificationGroup can only be written, and
 * are read back as Identifier, Message and Group. The three trigger properties are optional, and
 * the TriggerSet flags report which of them are present.
 */
using System.Collections.Generic;
using Ixtarex.Engine;
using Ixtarex.Util;
using JetBrains.Annotations;
using System;

namespace Game.DataTables
{
    /// <summary>
    /// Filled through its public setters, as UsedImplicitly marks. The notification controller reads
    /// the id, message, group, kind and triggers. Offset is a TimeSpan, so Newtonsoft expects a form like "01:30:00".
    /// </summary>
    public class NotificationData
    {
        private string id;
        private NotificationType triggerType;
        private int timeToTrigger;
        private string locID;
        private NotificationGroup notificationGroup;
        private TimeSpan offset;
        /// <summary>
        /// Null unless set.
        /// </summary>
        private List<string> locParameters;

        [UsedImplicitly] public string Id { set => id = value; }
        [UsedImplicitly] public NotificationType TriggerType { get => triggerType; set => triggerType = value; }
        [UsedImplicitly] public int TimeToTrigger { get => timeToTrigger; set => timeToTrigger = value; }
        [UsedImplicitly] public string LocID { set => locID = value; }
        [UsedImplicitly] public NotificationGroup NotificationGroup { set => notificationGroup = value; }
        [UsedImplicitly] public TimeSpan Offset { get => offset; set => offset = value; }

        [UsedImplicitly] public List<string> LocParameters { get => locParameters; set => locParameters = value; }

        [UsedImplicitly] public Setting Setting { get; set; }
        [UsedImplicitly] public NotificationTrigger Fire { get; set; }
        [UsedImplicitly] public NotificationTrigger Time { get; set; }
        [UsedImplicitly] public NotificationTrigger Third { get; set; }

        public string Identifier => id;
        public string Message => locID;
        public NotificationGroup Group => notificationGroup;
        /// <summary>
        /// Each flag only checks for null: with Fire set and Time and Third absent, FirstTriggerSet
        /// is true and the other two are false.
        /// </summary>
        public bool FirstTriggerSet => Fire != null;
        public bool SecondTriggerSet => Time != null;
        public bool ThirdTriggerSet => Third != null;
    }
}
