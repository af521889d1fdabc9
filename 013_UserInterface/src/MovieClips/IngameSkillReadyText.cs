/*
 * A UITextField subclass that is the type of IngameSkillReady.textSkill, adding only a
 * parameterless constructor and an explicit IFastAccess.SetFastValue.
 */
using Ixtarex.Aspects;
using System.Collections.Generic;
using System.Runtime.CompilerServices;
using UserInterface.Components;

namespace UserInterface.MovieClips
{
    public class IngameSkillReadyText : UITextField, IFastAccess
    {
        private static Dictionary<FastTokenKey, int> __FastAccessMap;

        /// <summary>
        /// NoInlining stops the JIT from inlining this constructor into its callers.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public IngameSkillReadyText()
        {
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        void IFastAccess.SetFastValue(int token, int level, object value)
        {
        }
    }
}
