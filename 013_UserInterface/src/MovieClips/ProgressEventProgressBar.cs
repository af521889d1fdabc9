/*
 * Another UIProgressBar subclass with no fields or methods beyond a public parameterless
 * constructor; all of its behavior is inherited.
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
    public class ProgressEventProgressBar : UIProgressBar
    {
        [MethodImpl(MethodImplOptions.NoInlining)]
        public ProgressEventProgressBar() { }
    }
}
