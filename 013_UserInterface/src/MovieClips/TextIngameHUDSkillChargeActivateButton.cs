/*
 * A UITextField subclass that declares only a public parameterless constructor, so all of its text
 * behavior is inherited.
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
    public class TextIngameHUDSkillChargeActivateButton : UITextField
    {
        [MethodImpl(MethodImplOptions.NoInlining)]
        public TextIngameHUDSkillChargeActivateButton() { }
    }
}
