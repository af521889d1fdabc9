/*
 * A container control that carries the FastAccess aspect. Its explicit IFastAccess setter passes
 * every token, level and value unchanged to FastSetFallback. The two border helpers each take a
 * horizontal and a vertical anchor, and one of them also takes a title.
 */
using Ixtarex.Aspects;
using Ixtarex.Engine;
using Ixtarex.Engine.UI.Controls;
using Ixtarex.Engine.UI.Flash.Display;
using Ixtarex.Engine.UI.Flash.Text;
using Ixtarex.Engine.UI.Layout;
using System.Runtime.CompilerServices;


namespace UserInterface
{
    [Aspect(typeof(FastAccess))]
    public class SafeArea : ContainerControl, IFastAccess
    {
        public const string kSafeAreaName = "safeArea";


        [MethodImpl (MethodImplOptions.NoInlining)]
        public SafeArea ()
        {
        }

        /// <summary>
        /// Because this is an explicit interface implementation, it can only be called through an
        /// IFastAccess reference, not through a SafeArea variable.
        /// </summary>
        [MethodImpl (MethodImplOptions.NoInlining)]
        void IFastAccess.SetFastValue (int token, int level, object value)
        {
            this.FastSetFallback(token, level, value);
        }

        [MethodImpl (MethodImplOptions.NoInlining)]
        private void CreateBorder (HorizontalAnchor ha, VerticalAnchor va)
        {
        }

        [MethodImpl (MethodImplOptions.NoInlining)]
        private void CreateBorderTitle (HorizontalAnchor ha, VerticalAnchor va, string title)
        {
        }
    }
}
