using System;
using System.Collections.Generic;
using System.Threading;
using Ixtarex.Engine;

namespace Game.Scripts
{
    /// <summary>
    /// Timers that run an action once their time is up. A real-time timer counts wall-clock
    /// seconds, which pauses and time scales do not hold back, and runs its action at the root
    /// world's next update.
    /// </summary>
    public class Timing
    {
        public static Timing Instance { get; } = new Timing();

        // the timers not yet up, held so that none is collected before it fires
        private readonly HashSet<System.Threading.Timer> timers = new HashSet<System.Threading.Timer>();

        public void ScheduleRealTimeTimer(Action<object> action, float seconds)
        {
            System.Threading.Timer timer = null;
            timer = new System.Threading.Timer(_ =>
            {
                lock (timers)
                    timers.Remove(timer);
                var world = Scene.Root;
                if (world != null)
                    world.Scheduler.CallOnce(action, null);
                else
                    action(null);
            });
            lock (timers)
                timers.Add(timer);
            timer.Change(TimeSpan.FromSeconds(seconds), Timeout.InfiniteTimeSpan);
        }
    }
}
