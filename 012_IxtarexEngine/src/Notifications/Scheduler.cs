/*
 * Turns rule configs into local notification requests and hands them to the notification system,
 * holding them back until the scheduler is marked ready. Each Schedule overload ends in the
 * NotificationArgs one, which queues a call to the system and drains the queue if ReadyToSchedule
 * is true. Setting ReadyToSchedule to true later sends everything queued, oldest first. The config
 * overload works out the display offset and writes the notification key into the data, from which
 * Notification reads it back.
 */
using System;
using System.Collections.Generic;
using System.Runtime.CompilerServices;

namespace Ixtarex.Engine.Notifications
{
    public class Scheduler<TConfig> : IScheduler
        where TConfig : ScheduleConfig
    {
        bool _ReadyToSchedule;
        bool isDelayReduced;
        bool simulateDelay;
        bool isAlwaysScheduleIfInPast = true;
        /// <summary>
        /// Holds closures that read the system field when they run, so a System assigned before
        /// readiness is the one that receives the queued requests.
        /// </summary>
        Queue<Action> PendingScheduleRequests;
        RuleSet<TConfig> ruleSet;
        INotificationSystem system;
        bool verbose;

        TimeSpanRange validTimeIntervalForRemoteNotifications;


        [MethodImpl(MethodImplOptions.NoInlining)]
        public Scheduler(INotificationSystem system)
        {
            this.system = system;
            PendingScheduleRequests = new Queue<Action>();
            ruleSet = new RuleSet<TConfig>();
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public void Schedule(NotificationArgs args, bool cancelPrevious = true)
        {
            // Queued even when ready, so a request never jumps ahead of older ones.
            PendingScheduleRequests.Enqueue(() => system.ScheduleLocalNotification(args, cancelPrevious));
            ConsumeScheduleRequest();
        }
        [MethodImpl(MethodImplOptions.NoInlining)]
        public void Schedule(string cfgKey, DateTime? eventDate = null,
        DateTime? displayDate = null,
        string defaultMsg = null)
        {
            TConfig cfg = ruleSet.Find(cfgKey);
            // A key the rule set can't resolve schedules nothing.
            if (cfg == null)
                return;
            // When the config found carries a key other than cfgKey, cfgKey is passed on so that
            // it becomes the notification's key.
            Schedule(cfg, cfg.Key == cfgKey ? null : cfgKey, eventDate, displayDate, defaultMsg);
        }


        [MethodImpl(MethodImplOptions.NoInlining)]
        public void Schedule(TConfig cfg, string custom_type = null, DateTime? eventDate = null,
            DateTime? displayDate = null,
            string defaultMsg = null)
        {
            // A missing or disabled config schedules nothing.
            if (cfg == null || !cfg.Enabled)
                return;

            // The notification shows at the display date when there is one, else after the
            // config's delay (in seconds) from the event's date, or from now.
            DateTime now = DateTime.Now;
            DateTime from = cfg.Placement == SchedulingPlacement.FromEventDate && eventDate.HasValue ? eventDate.Value : now;
            DateTime fireDate = displayDate ?? from.AddSeconds(cfg.Delay);
            // Example: Delay 3600, FromEventDate, and an event half an hour ago give a fire date
            // half an hour from now, so the offset is 30 minutes. An event two hours ago would
            // give minus one hour.
            TimeSpan offset = fireDate - now;
            if (offset < TimeSpan.Zero)
            {
                // A time already past is shown at once, unless the scheduler was told to drop it.
                if (!isAlwaysScheduleIfInPast)
                    return;
                offset = TimeSpan.Zero;
            }

            // A custom key also replaces the config's key in the data, so the notification comes
            // back under the custom key.
            string key = custom_type ?? cfg.Key;
            NotificationArgs args = new NotificationArgs
            {
                Key = key,
                Offset = offset,
                Message = defaultMsg ?? cfg.LocalizedMessageId,
                Action = cfg.MenuRedirection,
                Data = new Newtonsoft.Json.Linq.JObject { [Notification.ScheduleKeyField] = key },
            };
            // cancelPrevious stays at its default of true on this path.
            Schedule(args);
        }




        [MethodImpl(MethodImplOptions.NoInlining)]
        public void Cancel(string cfgKey, bool forceOnMainContext=true)
        {
            // The key goes straight to the system without a rule lookup. Requests still waiting in
            // the queue are left there.
            system.CancelLocalNotification(cfgKey);
        }



        [MethodImpl(MethodImplOptions.NoInlining)]
        private void ConsumeScheduleRequest()
        {
            // Requests wait until the scheduler is ready, then go out in the order they came.
            while (_ReadyToSchedule && PendingScheduleRequests.Count > 0)
                PendingScheduleRequests.Dequeue()();
        }

        public bool ReadyToSchedule
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            set
            {
                // Setting it to false stops draining; requests then wait in the queue until it is
                // set to true again.
                _ReadyToSchedule = value;
                ConsumeScheduleRequest();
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
                // Defaults to true. Setting it to false makes requests whose fire date has already
                // passed get dropped.
                this.isAlwaysScheduleIfInPast = value;
            }
        }

        public RuleSet<TConfig> RuleSet
        {
            get { return ruleSet; }
            [MethodImpl(MethodImplOptions.NoInlining)]
            set
            {
                this.ruleSet = value;
            }
        }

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
