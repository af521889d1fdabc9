/*
 * A Control that pairs a background clip with a text field, with public methods to show and hide
 * it and a private callback taking one object argument.
 */
using System.Runtime.CompilerServices;
using Ixtarex.Engine.UI.Controls;
using Ixtarex.Engine.UI.Flash.Display;
using Ixtarex.Engine.UI.Flash.Events;
using Ixtarex.Engine.UI.Flash.Text;
using Ixtarex.Util;

namespace UserInterface.MovieClips
{
    public class ConflictBubble : Control
    {
        public MovieClip bgBubble;
        public Textfield textField;
        private float oriAlpha;
        private float oriScale;

        [MethodImpl(MethodImplOptions.NoInlining)]
        public ConflictBubble() { }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public void ShowBubble() { }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public void HideBubble() { }

        /// <summary>
        /// Its single object parameter matches the shape of callback delegates such as
        /// TimerCallback.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private void OnBubbleHidden(object state) { }
    }
}
