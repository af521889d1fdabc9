/*
 * Defines a HUD skill button, a UIButton whose bg field holds a text-field based animation child;
 * both classes implement IFastAccess explicitly, so SetFastValue can be reached only through an
 * IFastAccess reference.
 */
using Ixtarex.Aspects;
using System.Collections.Generic;
using System.Runtime.CompilerServices;
using UserInterface.Components;

namespace UserInterface.MovieClips
{
    public class IngameHUDSkillButtonOriginalAnim : UITextField, IFastAccess
    {
        /// <summary>
        /// Static and private, so all instances of this class share one map, and it stays separate
        /// from the map every other class declares.
        /// </summary>
        private static Dictionary<FastTokenKey, int> __FastAccessMap;

        [MethodImpl(MethodImplOptions.NoInlining)]
        public IngameHUDSkillButtonOriginalAnim()
        {
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        void IFastAccess.SetFastValue(int token, int level, object value)
        {
        }
    }

    public class IngameHUDSkillButtonOriginal : UIButton, IFastAccess
    {
        public IngameHUDSkillButtonOriginalAnim bg;
        private static Dictionary<FastTokenKey, int> __FastAccessMap;

        [MethodImpl(MethodImplOptions.NoInlining)]
        public IngameHUDSkillButtonOriginal()
        {
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        void IFastAccess.SetFastValue(int token, int level, object value)
        {
        }
    }
}
