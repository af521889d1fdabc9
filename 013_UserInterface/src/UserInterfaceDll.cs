/*
 * A public class with only a parameterless constructor, marked NoInlining so the JIT does not
 * inline that constructor into its callers.
 */
using System.Runtime.CompilerServices;
using Ixtarex.Aspects;
using Ixtarex.Collections;
using Ixtarex.Engine;
using Ixtarex.Engine.UI.Animation;
using Ixtarex.Engine.UI.Controls;
using Ixtarex.Engine.UI.Flash.Display;
using Ixtarex.Engine.UI.Flash.Text;
using Ixtarex.Logs;
using Ixtarex.Util;

namespace UserInterface
{
    public class UserInterfaceDll
    {
        [MethodImpl (MethodImplOptions.NoInlining)]
        public UserInterfaceDll()
        {
        }
    }
}
