/*
 * A UITextField subclass that adds a public bg MovieClip and a parameterless constructor, with all
 * other behavior inherited.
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
    public class SkillChargeHelperBubble : UITextField
    {
        public MovieClip bg;

        [MethodImpl(MethodImplOptions.NoInlining)]
        public SkillChargeHelperBubble() { }
    }
}
