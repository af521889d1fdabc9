/*
 * A UITextField subclass that adds one public IconProfile field, icon, and a parameterless
 * constructor; everything else comes from UITextField.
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
    public class SplashConnectedLine : UITextField
    {
        public IconProfile icon;

        [MethodImpl(MethodImplOptions.NoInlining)]
        public SplashConnectedLine() { }
    }
}
