using System;
using System.Diagnostics;

namespace Game.Scripts.Events
{
    /// <summary>
    /// Payload for a game restart. Its values can only be set, through the write-only properties
    /// below.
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
    }
}
