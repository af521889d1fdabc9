using System;
using System.Diagnostics;
using Game.Components;

namespace Game.Scripts.Events
{
    /** This class defines the EventArgs used for currency changed event
     */
    public class CurrencyChangedEventArgs : EventArgs, ICurrencyChangedEventArgs
    {
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private Currency changedCurrency;
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private int amountChanged;

        /** The currency with changed value
         */
        public Currency Currency
        {
            set
            {
            }
        }

        /** Is the amount that has been added/removed from the currency
         */
        public int Amount
        {
            set
            {
            }
        }

        /// <summary>
        /// Parameterless. Currency and amount are given afterwards through their setters, which are
        /// write-only, so they cannot be read back through these properties.
        /// </summary>
        public CurrencyChangedEventArgs()
        {
        }
    }
}
