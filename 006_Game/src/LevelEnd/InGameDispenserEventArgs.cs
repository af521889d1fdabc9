using System;

namespace Game.LevelEnd
{
    /// <summary>
    /// What the in-game dispenser is told: the delay before it dispenses, and its state.
    /// </summary>
    public class InGameDispenserEventArgs : EventArgs
    {
        public enum InGameDispenserState
        {
            ReceiveEventData
        }

        public float Delay { get; }

        public int State { get; }

        public InGameDispenserEventArgs(float delay, int state)
        {
            Delay = delay;
            State = state;
        }
    }
}
