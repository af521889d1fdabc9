/*
 * Holds the field names for reading and writing Cinematic templates, and ties the converter to the
 * Cinematic type through its base constructor.
 */
using System;
using System.Runtime.CompilerServices;
using Ixtarex.Templates;

namespace Ixtarex.Engine.Templates
{
    internal class CinematicConverter : DefaultConverter
    {
        public const string __SELF__ = "__self__";

        /// <summary>
        /// Each of these is assigned from a string, which TName accepts by conversion. The fields
        /// aren't readonly, so they can be reassigned at run time.
        /// </summary>
        public static TName VERSION = "Version";

        public static TName CLIPS = "Clips";
        public static TName CLIP = "Clip";
        public static TName CLIP_NAME = "Name";
        public static TName CLIP_TIME_BEGIN = "TimeBegin";
        public static TName CLIP_TIME_END = "TimeEnd";

        /// <summary>
        /// These hold the same text as CLIP_TIME_BEGIN and CLIP_TIME_END.
        /// </summary>
        public static TName CINEMATIC_TIME_BEGIN = "TimeBegin";
        public static TName CINEMATIC_TIME_END = "TimeEnd";
        public static TName CINEMATIC_ACTOR_GROUPS = "ActorGroups";
        public static TName ACTOR_GROUP_GAME_OBJECT = "GameObject";
        public static TName ACTOR_GROUP_TRACKS = "Tracks";
        public static TName TRACK_PROPERTY = "Property";
        public static TName TRACK_SUB_PROPERTY = "SubProperty";
        public static TName TRACK_PRIORITY = "Priority";
        public static TName TRACK_KEYFRAMES = "Keyframes";

        public static TName KEYFRAME_VALUE = "Value";
        public static TName KEYFRAME_IS_CLIP = "IsClip";
        public static TName KEYFRAME_INTERPOLABLE_INTERPOLATION_MODE = "InterpolationMode";
        public static TName KEYFRAME_INTERPOLABLE_IN_TANGENT = "InTangent";
        public static TName KEYFRAME_INTERPOLABLE_OUT_TANGENT = "OutTangent";

        /// <summary>
        /// nameof yields the plain text "Cinematic".
        /// </summary>
        public static TName TYPE = nameof(Cinematic);

        [MethodImpl(MethodImplOptions.NoInlining)]
        public CinematicConverter() : base(typeof(Cinematic))
        {
        }
    }

}
