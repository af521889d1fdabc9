/*
 * A top-bar slot for stars with the opposite gating to the other slots: it uses an allow list
 * rather than a block list. It also requires the retail-version flag. It overrides the
 * currency-change, initial-value and tap hooks from TopbarSlot.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UserInterface.Screens;
using Game.Components;
using Game.DataTables;
using Ixtarex.Aspects;
using Ixtarex.Engine.UI;
using Ixtarex.Engine.UI.Animation;
using Ixtarex.Engine.UI.Controls;
using Ixtarex.Engine.UI.Flash.Display;
using Ixtarex.Engine.UI.Flash.Text;
using UserInterface.Components;

namespace UserInterface.MovieClips
{
    public class TopbarSlotStar : TopbarSlot, IFastAccess
    {
        protected override bool CanEnter
        {
            get
            {
                // Both conditions must hold. When IsRetailVersion2 is false, the method returns
                // before DestinationScreen is read.
                if (!ScreenManager.Instance.IsRetailVersion2)
                    return false;
                // Exact runtime-type match, so a subclass of an allowed screen is not accepted.
                if (!enabledOn.Contains(ScreenManager.Instance.DestinationScreen.GetType()))
                    return false;
                return true;
            }
        }

        /// <summary>
        /// Empty as declared, so the Contains check fails for every screen and CanEnter returns
        /// false even when IsRetailVersion2 is true.
        /// </summary>
        readonly Type[] enabledOn =
        {
        };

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
