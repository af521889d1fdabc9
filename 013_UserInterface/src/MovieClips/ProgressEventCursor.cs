/*
 * A UITextField subclass that adds only a public parameterless constructor, so it behaves exactly
 * like UITextField.
 */
using System.Runtime.CompilerServices;
using Ixtarex.Engine.UI.Controls;
using Ixtarex.Engine.UI.Flash.Display;
using Ixtarex.Engine.UI.Flash.Events;
using Ixtarex.Engine.UI.Flash.Text;
using Ixtarex.Util;
using UserInterface.Components;

namespace UserInterface.MovieClips
{
    public class ProgressEventCursor : UITextField
    {
        [MethodImpl(MethodImplOptions.NoInlining)]
        public ProgressEventCursor() { }
    }
}
