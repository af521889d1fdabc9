/*
 * Holds an optional BoosterType for event handlers, but the SelectedBoosterType setter and the
 * constructor have empty bodies, so the field stays null.
 */
using System.Diagnostics;
using Game.Boosters;

namespace Game.Scripts.Events
{
    public class BoosterReminderEventArgs
    {
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private BoosterType? boosterType;

        public BoosterType? SelectedBoosterType
        {
            set
            {
            }
        }

        public BoosterReminderEventArgs()
        {
        }
    }
}
