/*
 * An abstract top-bar button that holds an icon MovieClip and a BackgroundTopbar, and keeps two
 * protected long amounts, currentAmount and targetAmount, that subclasses can read and write.
 * Subclasses must answer CanEnter and may override the currency-change and initial-value hooks.
 * Public callers can set an amount through SetAmount or UpdateToRealValue, while private handlers
 * take stage addition and removal, taps and amount refreshes.
 */
using Ixtarex.Aspects;
using Ixtarex.Engine.UI.Controls;
using Ixtarex.Engine.UI.Flash.Display;
using Game;
using Game.Components;
using Game.DataTables;
using Game.Scripts;
using Game.Tracking;
using System;
using System.Collections.Generic;
using System.Runtime.CompilerServices;
using UserInterface.Components;

namespace UserInterface.MovieClips
{
    public abstract class TopbarSlot : UIButton, IFastAccess
    {
        public MovieClip icon;

        public BackgroundTopbar bg;

        private bool disableUpdating;

        protected long targetAmount;

        protected long currentAmount;
        private static Dictionary<FastTokenKey, int> __FastAccessMap;

        protected abstract bool CanEnter
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get;
        }

        protected bool IsAmountVisible
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            set
            {
            }
        }

        /// <summary>
        /// Write-only: callers can set it, but there is no getter to read it back.
        /// </summary>
        public bool DisableUpdating
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            set
            {
            }
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public TopbarSlot(GameTrackingComponent.UiAction uiAction)
        {
        }

        /// <summary>
        /// The slots of the top bar (life, soft currency, stars) are made with no tracked action.
        /// </summary>
        protected TopbarSlot()
        {
        }

        /// <summary>
        /// The defaults differ: UpdateToRealValue and SetAmount default instant to false and
        /// InitValue defaults it to true, so leaving out the argument gives different behaviour on
        /// each.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public void UpdateToRealValue(bool instant = false)
        {
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private void TopbarSlot_AddedToStage(object sender, EventArgs e)
        {
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private void TopbarSlot_RemovedFromStage(object sender, EventArgs e)
        {
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private void TopbarSlot_TouchTap(object sender, TouchEventArgs touchEvent)
        {
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        protected virtual void Economy_OnCurrencyChanged(CurrencyType currency, long amount)
        {
        }

        /// <summary>
        /// Optional defaults are fixed at the call site from the declared type, so an override that
        /// changes the default of instant is ignored when it is called through a TopbarSlot
        /// reference.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        protected virtual void InitValue(Economy economy, bool instant = true)
        {
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public void SetAmount(long amount, bool instant = false)
        {
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private void RefreshAmount(object sender, EventArgs e)
        {
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        void IFastAccess.SetFastValue(int token, int level, object value)
        {
        }
    }
}
