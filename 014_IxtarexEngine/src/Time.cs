using System;

namespace Ixtarex.Engine
{
    /// <summary>
    /// A span of engine time in seconds. It converts to and from float seconds both ways, so sums,
    /// products and comparisons are those of the seconds.
    /// </summary>
    [Serializable]
    public struct Time : IEquatable<Time>, IComparable<Time>
    {
        /// <summary>
        /// A tick is a microsecond, the finest unit that <see cref="Time(int, int)"/> takes.
        /// </summary>
        public const int TicksPerSecond = 1000000;

        private float seconds;

        public static readonly Time Zero = new Time();
        public static readonly Time ZERO = new Time();

        /// <summary>
        /// The length of the frame being updated; the frame loop sets it before each update.
        /// </summary>
        public static Time DeltaTime { get; set; }

        /// <summary>
        /// How fast the game's clock runs against real time; 0 stops it.
        /// </summary>
        public static float TimeScale { get; set; } = 1f;

        public Time(float seconds)
        {
            this.seconds = seconds;
        }

        public Time(int milliseconds, int microseconds)
        {
            seconds = milliseconds / 1000f + microseconds / 1000000f;
        }

        public double Seconds { get { return seconds; } }
        public double TotalSeconds { get { return seconds; } }
        public float ValueInMilliseconds { get { return seconds * 1000f; } }
        public double Nanoseconds { get { return seconds * 1e9; } }
        public bool IsZero { get { return seconds == 0; } }

        public float ToSeconds() { return seconds; }
        public Time Add(Time other) { return new Time(seconds + other.seconds); }

        /// <summary>
        /// The span in whole ticks, rounded to the nearest.
        /// </summary>
        public int Ticks { get { return (int)Math.Round((double)seconds * TicksPerSecond); } }

        /// <summary>
        /// This span lengthened by the given ticks (shortened when they are negative).
        /// </summary>
        public Time AddTicks(int ticks) { return new Time((float)(seconds + (double)ticks / TicksPerSecond)); }

        /// <summary>
        /// By how many ticks this span is longer than the given tick count (negative when shorter).
        /// </summary>
        public int CalculateDifferenceInTicks(int ticks) { return Ticks - ticks; }

        /// <summary>
        /// This span as the given game object lives it. The engine's game objects all run on the one
        /// clock (none has a time scale of its own), so it is this span.
        /// </summary>
        public Time GameObjectEquivalent(GameObject gameObject) { return this; }

        public static Time FromSeconds(double seconds) { return new Time((float)seconds); }
        public static Time Milliseconds(double milliseconds) { return new Time((float)(milliseconds / 1000.0)); }

        public static implicit operator float(Time time) { return time.seconds; }
        public static implicit operator Time(float seconds) { return new Time(seconds); }

        public bool Equals(Time other) { return seconds == other.seconds; }
        public override bool Equals(object obj) { return obj is Time && Equals((Time)obj); }
        public override int GetHashCode() { return seconds.GetHashCode(); }
        public int CompareTo(Time other) { return seconds.CompareTo(other.seconds); }
        public override string ToString() { return seconds.ToString("0.###") + "s"; }
    }
}
