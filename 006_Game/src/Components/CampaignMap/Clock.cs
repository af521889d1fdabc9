using System;
using System.Threading.Tasks;
using Ixtarex.Engine;

namespace Game.Components.CampaignMap
{
    /// <summary>
    /// The map's time: delays, awaitable waits and repeating timers, all in seconds. Continuations
    /// run on the context that asked for them.
    /// </summary>
    public class Clock
    {
        public Task Delay(float seconds)
        {
            return WaitFor(seconds);
        }

        /// <summary>
        /// Calls action after the delay, unless dependentComponent has been destroyed by then.
        /// </summary>
        public async void Delay(float seconds, Action action, Component dependentComponent = null)
        {
            await WaitFor(seconds);
            if (dependentComponent == null || !dependentComponent.Destroyed) action();
        }

        public async void Delay<T>(float seconds, Action<T> action, T argument, Component dependentComponent = null)
        {
            await WaitFor(seconds);
            if (dependentComponent == null || !dependentComponent.Destroyed) action(argument);
        }

        public Task WaitFor(float seconds)
        {
            return Task.Delay(TimeSpan.FromSeconds(Math.Max(0, seconds)));
        }

        public Task WaitForSeconds(float seconds)
        {
            return WaitFor(seconds);
        }

        /// <summary>
        /// A timer that raises Elapsed every interval once started.
        /// </summary>
        public ClockTimer Timer(float intervalSeconds)
        {
            return new ClockTimer(intervalSeconds);
        }

        public async void Start(ClockTimer timer)
        {
            timer.IsRunning = true;
            while (timer.IsRunning)
            {
                await WaitFor(timer.Interval);
                if (timer.IsRunning) timer.RaiseElapsed();
            }
        }

        public void Stop(ClockTimer timer)
        {
            timer.IsRunning = false;
        }
    }
}
