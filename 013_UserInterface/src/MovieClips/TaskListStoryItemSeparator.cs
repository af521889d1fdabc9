/*
 * A UITextField-derived type that adds only a public parameterless constructor and no fields or
 * methods.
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
    public class TaskListStoryItemSeparator : UITextField
    {
        [MethodImpl(MethodImplOptions.NoInlining)]
        public TaskListStoryItemSeparator() { }
    }
}
