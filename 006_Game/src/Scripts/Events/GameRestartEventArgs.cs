using System;
using System.Diagnostics;

namespace Game.Scripts.Events
{
    /// <summary>
    /// Payload for a game restart. Its cause and level kind can only be set, through the
    /// write-only properties below.
    /// </summary>
    public class GameRestartEventArgs : EventArgs
    {
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private EventManager.GameRestartCause restartCause;

        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private bool isNormalLevel;

        public ExitType ExitType { get; set; }

        public EventManager.GameRestartCause RestartCause { set { restartCause = value; } }

        public bool IsNormalLevel { set { isNormalLevel = value; } }

        /// <summary>
        /// The stage the restart has reached.
        /// </summary>
        public Game.Components.CampaignMap.RestartGameMessage.State GameState { get; set; }
    }
}
