/*
 * Out-of-moves payload that stores a move purchase counter and callbacks for buying, leaving,
 * closing and a closed booster reminder. All five are write-only, and the class does not derive
 * from EventArgs.
 */
using System;
using System.Diagnostics;

namespace Game.Scripts.Events
{
    public class OutOfMovesEventArgs
    {
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private int movePurchaseCounter;

        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private Action onBuy;

        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private Action onLeave;

        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private Action onClose;

        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private Action<BoosterReminderEventArgs> onBoosterReminderClosed;

        public int MovePurchaseCounter { set { movePurchaseCounter = value; } }

        public Action OnBuy { set { onBuy = value; } }

        public Action OnLeave { set { onLeave = value; } }

        public Action OnClose { set { onClose = value; } }

        public Action<BoosterReminderEventArgs> OnBoosterReminderClosed { set { onBoosterReminderClosed = value; } }
    }
}
