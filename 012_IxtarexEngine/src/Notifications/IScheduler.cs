using System;

namespace Ixtarex.Engine.Notifications
{
    /// <summary>
    /// The scheduler a notification component hands out: schedules and cancels local
    /// notifications by config key.
    /// </summary>
    public interface IScheduler
    {
        bool ReadyToSchedule { set; }

        void Schedule(NotificationArgs args, bool cancelPrevious = true);

        void Schedule(string cfgKey, DateTime? eventDate = null, DateTime? displayDate = null, string defaultMsg = null);

        void Cancel(string cfgKey, bool forceOnMainContext = true);
    }
}
