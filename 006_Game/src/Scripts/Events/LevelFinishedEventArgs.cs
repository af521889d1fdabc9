using Game.Levels;
using Game.Rewards;
using System;
using System.Collections.Generic;
using System.Diagnostics;

namespace Game.Scripts.Events
{
    /// <summary>
    /// Payload sent when a level ends. It carries the outcome, the rewards, the moves left and an
    /// optional booster reminder.
    /// </summary>
    public class LevelFinishedEventArgs : EventArgs, ILevelFinishedEventArgs
    {
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private LevelInfo levelInfo;

        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private bool success;

        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private IReadOnlyList<QuantifiedReward> rewards;

        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private int remainingSteps;

        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private BoosterReminderEventArgs boosterReminderEventArgs;

        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private bool allLevelComplete;

        /// <summary>
        /// Every property here can only be set, so each value is stored in its private field alone.
        /// </summary>
        public LevelInfo LevelInfo { set { levelInfo = value; } }

        public bool Success { set { success = value; } }

        public IReadOnlyList<QuantifiedReward> Rewards { set { rewards = value; } }

        public int RemainingSteps { set { remainingSteps = value; } }

        public BoosterReminderEventArgs BoosterReminderEventArgs { set { boosterReminderEventArgs = value; } }

        /// <summary>
        /// Set to mark that all levels count as complete.
        /// </summary>
        public bool AllLevelComplete { set { allLevelComplete = value; } }
    }
}
