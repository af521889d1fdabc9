/*
 * A Control that holds a UITextField for its description and a MovieClip tick icon as public
 * fields, with a parameterless constructor.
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
    public class TaskListItemClass : Control
    {
        public UITextField textDesc;
        public MovieClip iconTick;

        [MethodImpl(MethodImplOptions.NoInlining)]
        public TaskListItemClass() { }
    }
}
