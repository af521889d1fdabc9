/*
 * A control that pairs a MovieClip background with an IngameSkillReadyText label, both held in
 * public fields that outside code can read or replace.
 */
using Ixtarex.Aspects;
using Ixtarex.Engine.UI.Controls;
using Ixtarex.Engine.UI.Flash.Display;
using System.Collections.Generic;
using System.Runtime.CompilerServices;

namespace UserInterface.MovieClips
{
    public class IngameSkillReady : Control, IFastAccess
    {
        public MovieClip bg;

        public IngameSkillReadyText textSkill;
        private static Dictionary<FastTokenKey, int> __FastAccessMap;

        [MethodImpl(MethodImplOptions.NoInlining)]
        public IngameSkillReady()
        {
        }

        /// <summary>
        /// Explicit implementation: callers must cast to IFastAccess to reach it.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        void IFastAccess.SetFastValue(int token, int level, object value)
        {
        }
    }
}
