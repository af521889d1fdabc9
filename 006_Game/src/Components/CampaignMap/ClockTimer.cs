using System;

namespace Game.Components.CampaignMap
{
    /// <summary>
    /// A repeating timer of the map's clock; Clock.Start and Clock.Stop run it.
    /// </summary>
    public class ClockTimer
    {
        public ClockTimer(float interval) => Interval = interval;

        public float Interval { get; }
        public bool IsRunning { get; internal set; }
        public event Action<ClockTimer> Elapsed;

        internal void RaiseElapsed() => Elapsed?.Invoke(this);
    }
}
