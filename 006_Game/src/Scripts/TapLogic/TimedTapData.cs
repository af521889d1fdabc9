using Game.Components;
using Ixtarex.Engine;

namespace Game.Scripts.TapLogic
{
    /// <summary>
    /// Data for a delayed tap. Any code can set these values, but only this class can read them.
    /// </summary>
    public class TimedTapData
    {
        public Tile Tile { private get; set; }

        public Time TriggerAt { private get; set; }

        public InputBlockScope InputBlock { private get; set; }
    }
}
