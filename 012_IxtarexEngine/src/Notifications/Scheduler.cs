using System;
using System.Collections.Generic;
using System.Runtime.CompilerServices;

namespace Ixtarex.Engine.Notifications
{
    /// <summary>
    /// Schedules and cancels notifications on an INotificationSystem, using configs of type
    /// TConfig.
    /// </summary>
    public class Scheduler<TConfig> : IScheduler
        where TConfig : ScheduleConfig
    {
        bool _ReadyToSchedule;
        bool isDelayReduced;
        bool simulateDelay;
        /// <summary>
        /// Starts as true; only the AlwaysScheduleIfInPast setter changes it.
        /// </summary>
        bool isAlwaysScheduleIfInPast = true;
        /// <summary>
        /// Requests are held as deferred actions and come out in first-in, first-out order.
        /// </summary>
        Queue<Action> PendingScheduleRequests;
        RuleSet<TConfig> ruleSet;
        INotificationSystem system;
        bool verbose;

        TimeSpanRange validTimeIntervalForRemoteNotifications;


        [MethodImpl(MethodImplOptions.NoInlining)]
        public Scheduler(INotificationSystem system)
        {

        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public void Schedule(NotificationArgs args, bool cancelPrevious = true)
        {

        }
        /// <summary>
        /// Looks the config up by key; all dates and the default message are optional.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public void Schedule(string cfgKey, DateTime? eventDate = null,
        DateTime? displayDate = null,
        string defaultMsg = null)
        {

        }


        [MethodImpl(MethodImplOptions.NoInlining)]
        public void Schedule(TConfig cfg, string custom_type = null, DateTime? eventDate = null,
            DateTime? displayDate = null,
            string defaultMsg = null)
        {

        }




        /// <summary>
        /// forceOnMainContext defaults to true.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public void Cancel(string cfgKey, bool forceOnMainContext=true)
        {

        }



        [MethodImpl(MethodImplOptions.NoInlining)]
        private void ConsumeScheduleRequest()
        {

        }

        /// <summary>
        /// Write-only from outside; callers cannot read the flag back.
        /// </summary>
        public bool ReadyToSchedule
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            set
            {

            }
        }
        public bool IsDelayReduced
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            set
            {
                this.isDelayReduced = value;

            }
        }
        public bool SimulateDelay
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            set
            {
                this.simulateDelay = value;
            }
        }
        public bool AlwaysScheduleIfInPast
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            set
            {
                this.isAlwaysScheduleIfInPast = value;
            }
        }

        /// <summary>
        /// Only swaps the reference; nothing else is touched.
        /// </summary>
        public RuleSet<TConfig> RuleSet
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            set
            {
                this.ruleSet = value;
            }
        }

        /// <summary>
        /// Replaces the stored system reference and does nothing more.
        /// </summary>
        public INotificationSystem System
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            set
            {
                this.system = value;
            }
        }
        public bool Verbose
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            set
            {
                this.verbose = value;
            }
        }
        /// <summary>
        /// The public name differs from the field it writes:
        /// validTimeIntervalForRemoteNotifications.
        /// </summary>
        public TimeSpanRange TimeRange
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            set
            {
                this.validTimeIntervalForRemoteNotifications = value;
            }
        }
    }
}
