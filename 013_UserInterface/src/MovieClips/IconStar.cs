/*
 * Declares a MovieClip subclass with no members of its own, so all of its behavior comes from the
 * base movie clip.
 */
using Ixtarex.Aspects;
using Game.Components;
using Game.DataTables;
using Ixtarex.Engine.UI.Flash.Display;
using Ixtarex.Engine.UI.Flash.Text;
using Ixtarex.Engine.UI;

using Ixtarex.Engine.UI.Flash.Events;
using Ixtarex.Engine.UI.Flash.Filters;

using Ixtarex.Engine.UI.Controls;
using Ixtarex.Engine.UI.Flash;


namespace UserInterface.MovieClips
{
    public class IconStar : Ixtarex.Engine.UI.Flash.Display.MovieClip
    {
    }
}
