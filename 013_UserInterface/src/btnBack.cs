/*
 * A UIButton subclass that carries the FastAccess aspect. Like SafeArea, its explicit
 * IFastAccess.SetFastValue passes token, level and value unchanged to FastSetFallback.
 */
using Game;
using Ixtarex.Aspects;
using Ixtarex.Engine.UI.Animation;
using Ixtarex.Engine.UI.Controls;
using Ixtarex.Engine.UI.Flash.Display;
using Ixtarex.Engine.UI.Flash.Text;
using Ixtarex.Util;
using System.Runtime.CompilerServices;

namespace UserInterface
{
    [Aspect(typeof(FastAccess))]
    public class btnBack : Components.UIButton, IFastAccess
    {
        /// <summary>
        /// A parameterless public constructor, marked NoInlining like every method in this class.
        /// </summary>
        [MethodImpl (MethodImplOptions.NoInlining)]
        public btnBack ()
        {
        }

        [MethodImpl (MethodImplOptions.NoInlining)]
        void IFastAccess.SetFastValue (int token, int level, object value)
        {
            this.FastSetFallback(token, level, value);
        }
    }
}
