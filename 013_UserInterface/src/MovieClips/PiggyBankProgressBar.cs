/*
 * A progress bar deriving from UIProgressBar that adds only a public parameterless constructor and
 * no members of its own.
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
    public class PiggyBankProgressBar : UIProgressBar
    {
        [MethodImpl(MethodImplOptions.NoInlining)]
        public PiggyBankProgressBar() { }
    }
}
