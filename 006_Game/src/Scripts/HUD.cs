using System;
using Game.Components;
using Ixtarex.Engine;

namespace Game.Scripts
{
    /// <summary>
    /// The level's heads-up display; opener is what it opens when the level ends.
    /// </summary>
    [Component("Scripts/HUD")]
    public class HUD : Component
    {
        public static HUD Instance => Find.First<HUD>();

        public Action opener;
    }
}
