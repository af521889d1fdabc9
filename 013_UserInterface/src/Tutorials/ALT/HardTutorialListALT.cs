/*
 * Declares an empty internal static class, which cannot be instantiated, is visible only inside
 * this assembly and can hold only static members.
 */
using System.Runtime.CompilerServices;
using Game.Characters;
using Game.DataTables;
using Game.Scripts;
using Game.Scripts.TapLogic;
using Game.Inventories;
using Game.Scripts.Events;
using Game.Tutorials;
using Ixtarex.Engine.UI.Flash.Display;
using Ixtarex.Engine.UI.Flash.Events;
using Ixtarex.Engine.UI.Flash.Geom;
using Ixtarex.Engine.UI.Layout;
using UserInterface.MovieClips;
using UserInterface.Screens;

namespace UserInterface.Tutorials.ALT
{
    internal static class HardTutorialListALT
    {
    }
}
