/*
 * One animated channel: a curve is evaluated at a time, optionally looped, and the result is kept
 * in LastValue for the helper that writes the Channel or Axis of Parameter.
 */
using System;
using Ixtarex.Templates;
using Ixtarex.Util;

namespace Ixtarex.Engine
{
    public class MaterialAnimationTrack
    {
        public enum ChannelMode
        {
            Red,
            Green,
            Blue,
            All
        }
        public enum Vector4Param
        {
            X,
            Y,
            Z,
            W
        }
        float startTime;

        string param;
        ChannelMode channel;
        Vector4Param axis;
        Curve curve;

        [TemplateIgnore(true)]
        public float LastValue { get; set; }

        /// <summary>
        /// Evaluates the curve at the time since the track's start; a looping track starts over
        /// after its last key.
        /// </summary>
        public void UpdateLastValue(Time time)
        {
            // Without a curve, LastValue keeps its previous value.
            if (curve == null)
                return;

            var t = time.ToSeconds() - startTime;
            // The end is the last key's position, or 0 for an empty curve. Looping wraps t into
            // [0, end) even when t is negative: with the last key at 2, t = 5 gives 1 and t = -0.5
            // gives 1.5. An end at or before 0 leaves t as it is.
            var end = curve.Empty ? 0 : curve.Keys[curve.KeyCount - 1].Position;
            if (loop && end > 0)
                t = ((t % end) + end) % end;

            LastValue = curve[t];
        }

        bool loop;

        public bool Loop { set { loop = value; } }

        [Choice("ParameterNames")]
        public string Parameter { get { return param; } set { param = value; } }
        public ChannelMode Channel { get { return channel; } set { channel = value; } }
        public Vector4Param Axis { get { return axis; } set { axis = value; } }
        public Curve Curve { set { curve = value; } }
        public Range<float> Values { set { } }
    }
}
