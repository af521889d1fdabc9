/*
 * Declares the tunable settings of a partitioning shuffle animation: X and Y movement curves,
 * march duration and offsets, and per-axis start offsets with ratio curves. It also keeps smooth
 * and flat curves taken from the movement-curve wraps.
 */
using Ixtarex.Aspects;
using Ixtarex.Util;
using Ixtarex.Engine;

namespace Game.Scripts.Shuffling
{
    [Component("Scripts/Shuffling/PartitioningShuffleAnimator")]
    public partial class PartitioningShuffleAnimator : ShuffleAnimatorBase
    {
        [FastAccess]
        public Curve MovementCurveX { private get; set; }

        [FastAccess]
        public Curve MovementCurveY { private get; set; }

        [FastAccess]
        public Time MarchDuration { private get; set; }

        [FastAccess]
        public Time MarchOffset { private get; set; }

        [FastAccess]
        public Time MarchStartOffset { private get; set; }

        [FastAccess]
        public Time MarchStartOffsetX { private get; set; }

        [FastAccess]
        public Curve MarchStartOffsetXRatio { private get; set; }

        [FastAccess]
        public Time MarchStartOffsetY { private get; set; }

        [FastAccess]
        public Curve MarchStartOffsetYRatio { private get; set; }

        /// <summary>
        /// Static readonly, so each curve is extracted once when the type initializes and is shared
        /// by every instance.
        /// </summary>
        private static readonly Curve SmoothCurve = ExtractCurveFromWrap(MovementCurveEvaluator.MovementCurveWrap.Smooth);
        private static readonly Curve FlatCurve = ExtractCurveFromWrap(MovementCurveEvaluator.MovementCurveWrap.Flat);
    }
}
