/*
 * A UIMenu subclass with a parameterless constructor and a private Close method, so only code
 * inside this class can call Close directly; it also implements IFastAccess explicitly.
 */
using Game.DataTables;
using Game.Scripts;
using Ixtarex.Aspects;
using Ixtarex.Engine.UI.Controls;
using Ixtarex.Engine.UI.Flash.Display;
using System.Collections.Generic;
using System.Runtime.CompilerServices;
using UserInterface.Components;

namespace UserInterface.MovieClips
{
    public class SocialPanel : UIMenu, IFastAccess
    {
        private static Dictionary<FastTokenKey, int> __FastAccessMap;

        [MethodImpl(MethodImplOptions.NoInlining)]
        public SocialPanel()
        {
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private void Close()
        {
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        void IFastAccess.SetFastValue(int token, int level, object value)
        {
        }
    }
}
