using Ixtarex.Aspects;
using Game.Components;
using Game.DataTables;
using Game.Managers;
using Ixtarex.Engine.UI.Flash.Display;
using Ixtarex.Engine.UI.Flash.Text;
using Ixtarex.Collections.Engine;
using Ixtarex.Engine.UI;

using Ixtarex.Engine.UI.Flash.Events;
using Ixtarex.Engine.UI.Flash.Filters;
using Game.Event.Handlers;

using Ixtarex.Engine.UI.Controls;
using Ixtarex.Engine.UI.VFX;
using Game.Configuration;
using Ixtarex.Engine.UI.Flash;


namespace UserInterface.MovieClips
{
    /// <summary>
    /// An empty MovieClip subclass. The star icon gets all of its behaviour from MovieClip.
    /// </summary>
    public class IconStar : Ixtarex.Engine.UI.Flash.Display.MovieClip
    {
    }
}
