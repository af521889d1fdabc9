/*
 * A top-bar slot for SC currency with an add button. It overrides Show, the currency-change and
 * initial-value hooks, and tap handling from TopbarSlot. CanEnter uses the same block-list rule as
 * the life slot.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Ixtarex.Aspects;
using Ixtarex.Engine.UI;
using Ixtarex.Engine.UI.Flash.Display;
using UserInterface.Components;
using Game.DataTables;
using Game.Components;

namespace UserInterface.MovieClips
{
    public class TopbarSlotSC : TopbarSlot, IFastAccess
    {
        public UIButton buttonAdd;

        protected override bool CanEnter
        {
            get
            {
                // Exact runtime-type match against disabledOn. ScreenManager is written with its
                // full namespace because UserInterface.Screens is not imported here.
                if (disabledOn.Contains(UserInterface.Screens.ScreenManager.Instance.DestinationScreen.GetType()))
                    return false;
                return true;
            }
        }

        /// <summary>
        /// Empty, so no destination screen is excluded and CanEnter is true whenever the lookup
        /// itself does not throw.
        /// </summary>
        readonly Type[] disabledOn = { };


        public override void Show()
        {
        }

        protected override void Economy_OnCurrencyChanged(CurrencyType currency, long amount)
        {
        }

        protected override void InitValue(Game.Components.Economy economy, bool instant = true)
        {
        }

        protected override void OnTouchTap(object sender, TouchEventArgs touchEvent)
        {
        }

        #region IFastAccess
        private static Dictionary<FastTokenKey, int> __FastAccessMap;

        void IFastAccess.SetFastValue(int token, int level, object value)
        {
        }
        #endregion
    }
}
