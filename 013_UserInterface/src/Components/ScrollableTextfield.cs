/*
 * Groups a Textfield with a mask sprite, a hit area and a scroll bar, and keeps a Mouse reference
 * beside them. It is a plain class, not a display object, so these parts are held as public fields
 * rather than as children. Private handlers are declared for text changes, removal from the stage,
 * a touch drag (begin, move, end) and mouse scrolling. Mouse and IsScrollable are read-only
 * properties.
 */
using Ixtarex.Engine;
using Ixtarex.Engine.UI.Flash.Display;
using Ixtarex.Engine.UI.Flash.Geom;
using Ixtarex.Engine.UI.Flash.Text;
using System;
using System.Runtime.CompilerServices;

namespace UserInterface.Components
{
    public class ScrollableTextfield
    {
        public Sprite mask;

        public MovieClip hitArea;

        public Textfield tf;

        public UIScrollBar scrollBar;

        private bool verticalCenteredIfSmaller;

        /// <summary>
        /// Protected, so a subclass can set it; the public Mouse property beside it has only a
        /// getter.
        /// </summary>
        protected Mouse mouse;

        public Mouse Mouse
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
            {
                return null;
            }
        }

        /// <summary>
        /// VerticalCenteredIfSmaller may be left out and then is true.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public ScrollableTextfield(Textfield textfield, bool VerticalCenteredIfSmaller = true)
        {
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private void Tf_TextChanged(object sender, EventArgs args)
        {
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private void RemovedFromStage(object sender, EventArgs e)
        {
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private void TextfieldScrollBegin(object sender, TouchEventArgs touchEvent)
        {
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private void TextfieldScrollEnd(object sender, TouchEventArgs touchEvent)
        {
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private void TextfieldScrollMove(object sender, TouchEventArgs touchEvent)
        {
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private void MouseScroll(object sender, EventArgs e)
        {
        }

        public bool IsScrollable
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
            {
                return default(bool);
            }
        }
    }
}
