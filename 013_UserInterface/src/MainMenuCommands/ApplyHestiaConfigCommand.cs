/*
 * Applies the online config only once the online component reports that it can be applied. Execute
 * attaches the handler and then asks the component to prepare the apply. The handler detaches
 * itself, applies the config and shows a network-conflict alert if the result is not null.
 */
using System;
using Game;
using Game.Components;
using Game.Online;
using System.Collections.Generic;
using UserInterface.Utils;

namespace UserInterface.MainMenuCommands
{
    public class ApplyHestiaConfigCommand : Commands.Command, IDisposable
    {
        private readonly EasyOnlineComponent easyOnline = Find.First<EasyOnlineComponent>();

        #region Lifetime

        public void Dispose()
        {
            // Removing a handler that is not attached does nothing, so Dispose works whether or
            // not the event has already fired.
            easyOnline.CanApplyHestiaConfigChanged -= CanApplyHestiaConfigChanged;
        }

        #endregion

        public override void Execute()
        {
            // The handler is attached before SetApplyHestiaConfig, so if that call raises the
            // event at once, the handler still receives it.
            easyOnline.CanApplyHestiaConfigChanged += CanApplyHestiaConfigChanged;
            easyOnline.SetApplyHestiaConfig();
        }

        #region Event Handlers

        void CanApplyHestiaConfigChanged(object sender, EventArgs args)
        {
            // Detaching first means the handler runs at most once for each Execute.
            easyOnline.CanApplyHestiaConfigChanged -= CanApplyHestiaConfigChanged;

            HashSet<Ixtarex.VSSFramework.Types.ValueType> changes = easyOnline.ApplyHestiaConfig();
            // Only a null result skips the alert; any set, even an empty one, shows it.
            if (changes != null)
            {                
                var content = Global.StringTable.GetString("PAY_ERR_TO_PLAY_OR_REFRESH");
                CMCommonAlertManager.Instance.ShowAlertNetworkConnectionConflictDataChanged(content);         
            }
        }

        #endregion
    }
}
