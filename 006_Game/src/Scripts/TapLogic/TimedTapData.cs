using System;
using Game.Components;
using Ixtarex.Engine;

namespace Game.Scripts.TapLogic
{
    /// <summary>
    /// Data for a delayed tap: the tile, when to tap it and what the tap does.
    /// </summary>
    public class TimedTapData
    {
        public Tile Tile { get; set; }

        public Time TriggerAt { get; set; }

        public InputBlockScope InputBlock { get; set; }

        /// <summary>
        /// What the tap does once its time has come.
        /// </summary>
        public Action Action { get; set; }
    }
}
