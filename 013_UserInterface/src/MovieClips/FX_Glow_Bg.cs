/*
 * Declares a MovieClip subclass with no members of its own, so it behaves exactly as the base
 * movie clip.
 */
using Ixtarex.Aspects;
using Game.Components;
using Game.DataTables;
using Ixtarex.Engine.UI.Flash.Display;
using Ixtarex.Engine.UI;
using Ixtarex.Engine.UI.Flash;
using Ixtarex.Engine.UI.Flash.Events;
using Ixtarex.Engine.UI.Flash.Text;

using Ixtarex.Engine.UI.Controls;


namespace UserInterface.MovieClips
{
    public class FX_Glow_Bg : Ixtarex.Engine.UI.Flash.Display.MovieClip
    {
    }
}
