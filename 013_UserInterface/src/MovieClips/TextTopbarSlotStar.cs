/*
 * A UITextField subclass that only adds a constructor and an explicit IFastAccess.SetFastValue,
 * which callers reach only through an IFastAccess reference.
 */
using Ixtarex.Aspects;
using System.Collections.Generic;
using System.Runtime.CompilerServices;
using UserInterface.Components;

namespace UserInterface.MovieClips
{
    public class TextTopbarSlotStar : UITextField, IFastAccess
    {
        private static Dictionary<FastTokenKey, int> __FastAccessMap;

        [MethodImpl(MethodImplOptions.NoInlining)]
        public TextTopbarSlotStar()
        {
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        void IFastAccess.SetFastValue(int token, int level, object value)
        {
        }
    }
}
