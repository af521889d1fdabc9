/*
 * Builds a timeline of easing curves that share one clock and turns a time into an eased ratio
 * from 0 to 1. TryAdd looks up the engine's easing delegate for a function and direction, and
 * keeps the segments sorted by start. EaseFunction and IsFinished both measure time from an origin
 * that is fixed on the first call to either of them, so the first query defines time zero. At any
 * moment the curve in progress is the latest one that has started, and the helper is finished only
 * once every segment's end has passed.
 */
using System;
using System.Collections.Generic;
using Ixtarex.Engine;
using Ixtarex.Engine.UI.Animation;
using Easing = Ixtarex.Engine.UI.Animation.Easing;

namespace Game.Utils
{
    public class EaseHelper
    {
        public enum BaseFunction
        {
            Back,
            Bounce,
            Circular,
            Cubic,
            Elastic,
            Exponential,
            Linear,
            Quadratic,
            Quartic,
            Quintic,
            Sine,
        }
        public enum Direction
        {
            In,
            Out,
            InOut
        }

        public BaseFunction Function { private get; set; }
        public Direction EaseDirection { private get; set; }

        public EaseHelper()
        {
        }

        public EaseHelper(BaseFunction baseFunction, Direction easeDirection)
        {
        }

        /// <summary>
        /// One curve: from Start (after the helper's start) for Duration.
        /// </summary>
        struct Segment
        {
            public Time Start;
            public Time Duration;
            public Tween.EaseDelegate Ease;
        }

        /// <summary>
        /// Kept sorted by Start after every TryAdd, which EaseFunction relies on when it takes the
        /// last segment that has started.
        /// </summary>
        private readonly List<Segment> segments = new List<Segment>();
        /// <summary>
        /// Null until the first EaseFunction or IsFinished call; after that it never changes, so
        /// segments added later are still timed from that first query.
        /// </summary>
        private Time? origin;

        /// <summary>
        /// Adds the curve of the given function and direction, from startTime after the helper's
        /// start for duration. False, and nothing added, when no such curve exists.
        /// </summary>
        public bool TryAdd(Time startTime, Time duration, BaseFunction baseFunction, Direction direction)
        {
            Tween.EaseDelegate ease = FindEase(baseFunction, direction);
            if (ease == null)
                return false;

            segments.Add(new Segment { Start = startTime, Duration = duration, Ease = ease });
            segments.Sort((first, second) => first.Start.CompareTo(second.Start));
            return true;
        }

        /// <summary>
        /// The eased ratio at the given time: 0 at the start of the curve in progress, 1 at its
        /// end and after. The first time asked (here or in IsFinished) is the helper's start.
        /// </summary>
        public float EaseFunction(Time time)
        {
            float elapsed = Elapsed(time);
            Segment? current = null;
            // Because the list is sorted, the last segment whose Start is not after elapsed wins:
            // with segments starting at 0 and 2, elapsed 3 selects the one at 2 even if the first
            // has not ended.
            foreach (Segment segment in segments)
            {
                if (segment.Start <= elapsed)
                    current = segment;
            }

            // The ratio is 0 before any segment has started, and always 0 when there are no
            // segments.
            if (current == null)
                return 0f;

            float duration = current.Value.Duration;
            // A zero or negative duration jumps straight to the end value instead of passing it to
            // the easing call as the duration.
            if (duration <= 0f)
                return 1f;

            // Clamping holds the ratio at the curve's end once the curve is over: start 2,
            // duration 4 and elapsed 10 give progress 4, which is the curve's value at its end.
            float progress = Math.Min(elapsed - current.Value.Start, duration);
            // Called as time, begin 0, change 1 and duration, so the result follows the chosen
            // curve from 0 towards 1.
            return (float)current.Value.Ease(progress, 0, 1, duration);
        }

        /// <summary>
        /// True once every curve has reached its end.
        /// </summary>
        public bool IsFinished(Time time)
        {
            float elapsed = Elapsed(time);
            foreach (Segment segment in segments)
            {
                // With no segments the loop never returns false, so an empty helper counts as
                // finished at once.
                if (elapsed < segment.Start + segment.Duration)
                    return false;
            }
            return true;
        }

        private float Elapsed(Time time)
        {
            // The first call fixes the origin and so returns 0 elapsed.
            if (!origin.HasValue)
                origin = time;
            return time - origin.Value;
        }

        private static Tween.EaseDelegate FindEase(BaseFunction baseFunction, Direction direction)
        {
            switch (baseFunction)
            {
                case BaseFunction.Back: return Pick(direction, Easing.Back.EaseIn, Easing.Back.EaseOut, Easing.Back.EaseInOut);
                case BaseFunction.Bounce: return Pick(direction, Easing.Bounce.EaseIn, Easing.Bounce.EaseOut, Easing.Bounce.EaseInOut);
                case BaseFunction.Circular: return Pick(direction, Easing.Circular.EaseIn, Easing.Circular.EaseOut, Easing.Circular.EaseInOut);
                case BaseFunction.Cubic: return Pick(direction, Easing.Cubic.EaseIn, Easing.Cubic.EaseOut, Easing.Cubic.EaseInOut);
                case BaseFunction.Elastic: return Pick(direction, Easing.Elastic.EaseIn, Easing.Elastic.EaseOut, Easing.Elastic.EaseInOut);
                case BaseFunction.Exponential: return Pick(direction, Easing.Exponential.EaseIn, Easing.Exponential.EaseOut, Easing.Exponential.EaseInOut);
                case BaseFunction.Linear: return Pick(direction, Easing.Linear.EaseIn, Easing.Linear.EaseOut, Easing.Linear.EaseInOut);
                case BaseFunction.Quadratic: return Pick(direction, Easing.Quadratic.EaseIn, Easing.Quadratic.EaseOut, Easing.Quadratic.EaseInOut);
                case BaseFunction.Quartic: return Pick(direction, Easing.Quartic.EaseIn, Easing.Quartic.EaseOut, Easing.Quartic.EaseInOut);
                case BaseFunction.Quintic: return Pick(direction, Easing.Quintic.EaseIn, Easing.Quintic.EaseOut, Easing.Quintic.EaseInOut);
                case BaseFunction.Sine: return Pick(direction, Easing.Sine.EaseIn, Easing.Sine.EaseOut, Easing.Sine.EaseInOut);
            }
            // Reached only for a value outside the declared enum members, which makes TryAdd
            // return false.
            return null;
        }

        private static Tween.EaseDelegate Pick(Direction direction, Tween.EaseDelegate easeIn, Tween.EaseDelegate easeOut, Tween.EaseDelegate easeInOut)
        {
            switch (direction)
            {
                case Direction.In: return easeIn;
                case Direction.Out: return easeOut;
                case Direction.InOut: return easeInOut;
            }
            return null;
        }
    }
}
