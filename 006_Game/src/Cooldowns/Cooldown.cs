using System;
using System.Reactive;
using System.Reactive.Linq;
using System.Reactive.Subjects;
using Newtonsoft.Json;

namespace Game.Cooldowns
{
    /// <summary>
    /// Only members marked JsonProperty are serialized.
    /// </summary>
    [JsonObject(MemberSerialization.OptIn)]
    public partial class Cooldown
    {
        [JsonProperty]
        public DateTimeOffset StartTime { get; private set; }

        /// <summary>
        /// Reads and writes the duration in JSON as whole seconds, so 90 becomes 1 minute 30 seconds.
        /// </summary>
        [JsonProperty("Duration")]
        private int DurationSeconds
        {
            get => (int)Duration.TotalSeconds;
            set => Duration = TimeSpan.FromSeconds(value);
        }

        public TimeSpan Duration { get; private set; }

        /// <summary>
        /// The name the cooldown managers keep it under.
        /// </summary>
        [JsonProperty]
        public string name { get; private set; }

        /// <summary>
        /// Told once when the cooldown ends.
        /// </summary>
        public event Action Fired;

        public DateTimeOffset EndTime => StartTime + Duration;

        public IObservable<Unit> Ended => ended;

        private readonly Subject<Unit> ended = new Subject<Unit>();


        /// <summary>
        /// A parameterless constructor for JSON deserialization.
        /// </summary>
        public Cooldown() { }

        public Cooldown(DateTimeOffset startTime, TimeSpan duration)
        {
            StartTime = startTime;
            Duration = duration;
        }

        public Cooldown(string name, TimeSpan duration)
        {
            this.name = name;
            Duration = duration;
        }

        public void Start(DateTimeOffset now) => StartTime = now;

        /// <summary>
        /// Ends it silently: its Fired listeners are dropped.
        /// </summary>
        public void Dispose() => Fired = null;

        /// <summary>
        /// Emits once and then completes. After completion, the subject ignores further OnNext
        /// calls.
        /// </summary>
        public void End()
        {
            ended.OnNext(Unit.Default);
            ended.OnCompleted();
            Fired?.Invoke();
        }
    }
}
