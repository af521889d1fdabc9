/*
 * Writes the latest values of one group of tracks into the material parameter they share. For
 * vector parameters, the current value is read, the components named by the tracks are replaced,
 * and the result is written back. Untouched components therefore keep their values, and later
 * tracks on the same component win. A float parameter takes a value only when exactly one track
 * targets it.
 */
using System;
using System.Collections.Generic;

namespace Ixtarex.Engine
{
    public class MaterialAnimationParameterHelper
    {
        public enum ParameterValueType
        {
            Vector3,
            Vector4,
            Other
        }
        /// <summary>
        /// Must be the parameter kind that ParameterType names, since Update casts it to that kind;
        /// for Other it may be null.
        /// </summary>
        public IMaterialParameter Parameter;
        public ParameterValueType ParameterType;
        public List<MaterialAnimationTrack> Tracks;

        public void Update()
        {
            if (ParameterType == ParameterValueType.Vector3)
            {
                var param = (ParameterVec3)Parameter;
                var c = param.value;
                foreach (var track in Tracks)
                {
                    // Red, Green and Blue set x, y and z; a Vector3 parameter ignores tracks on
                    // All.
                    switch (track.Channel)
                    {
                        case MaterialAnimationTrack.ChannelMode.Red:
                            c.x = track.LastValue;
                            break;
                        case MaterialAnimationTrack.ChannelMode.Green:
                            c.y = track.LastValue;
                            break;
                        case MaterialAnimationTrack.ChannelMode.Blue:
                            c.z = track.LastValue;
                            break;
                    }
                }
                param.value = c;
            }
            else
            if (ParameterType == ParameterValueType.Vector4)
            {
                var param = (ParameterVec4)Parameter;
                var c = param.value;
                foreach (var track in Tracks)
                {
                    switch (track.Channel)
                    {
                        case MaterialAnimationTrack.ChannelMode.Red:
                            c.x = track.LastValue;
                            break;
                        case MaterialAnimationTrack.ChannelMode.Green:
                            c.y = track.LastValue;
                            break;
                        case MaterialAnimationTrack.ChannelMode.Blue:
                            c.z = track.LastValue;
                            break;
                        // All picks the component from the track's Axis, and it is the only way to
                        // reach w.
                        case MaterialAnimationTrack.ChannelMode.All:
                            switch (track.Axis)
                            {
                                case MaterialAnimationTrack.Vector4Param.X:
                                    c.x = track.LastValue;
                                    break;

                                case MaterialAnimationTrack.Vector4Param.Y:
                                    c.y = track.LastValue;
                                    break;

                                case MaterialAnimationTrack.Vector4Param.Z:
                                    c.z = track.LastValue;
                                    break;

                                case MaterialAnimationTrack.Vector4Param.W:
                                    c.w = track.LastValue;
                                    break;
                            }
                            break;
                    }
                }
                param.value = c;
            }
            else
            {
                // The cast lets a null parameter through, which the single-track case checks.
                var param = (ParameterFloat)Parameter;

                switch (Tracks.Count)
                {
                    case 0:
                        break;
                    case 1:
                        if (param != null)
                            param.value = Tracks[0].LastValue;
                        break;
                    // With two or more tracks nothing is written, and the warning is logged on
                    // every update.
                    default:
                        GODebug.LogWarning("More than one track targeting a float parameter.");
                        break;
                }
            }
        }
    }
}
