/*
 * Tells the player they lack coins and reports the outcome through a TaskCompletionSource<bool>
 * supplied by the caller. Adding the menu to the stage plays the coin pack animation, then
 * switches the background and plays the shop button's intro. Tapping shop records a true result
 * and opens the shop's real-money page without closing this menu. The close button removes the
 * menu through viewsManager, and removal completes the task with false only when no shop tap
 * happened and PurchaseFailedDialog.MyResultValue is false.
 */
using System;
using System.Threading.Tasks;
using Ixtarex.Aspects;
using Ixtarex.Engine.UI;
using Ixtarex.Engine.UI.Flash.Display;
using UserInterface.Components;
using UserInterface.MovieClips;

namespace UserInterface.Screens
{
    public class NotEnoughCoins : UIMenu, IFastAccess
    {
        public TemplateBg bg;
        public MovieClip bgPanel;
        public MovieClip godray;
        public MovieClip coinPack;
        public UITextField header;
        public Ixtarex.Engine.UI.Flash.Text.Textfield textDesc;
        public UIButton btnShop;
        public UIButton btnClose;

        /// <summary>
        /// Owned by the caller; this class only ever completes it with false, in
        /// OnRemovedFromStage.
        /// </summary>
        private TaskCompletionSource<bool> result;

        /// <summary>
        /// The result value of the menu
        /// True if we donwloaded the coins
        /// False if we closed it
        ///
        /// when false we also have the PurchaseFailedDialog.MyResultValue check
        /// </summary>
        private bool resultValue;

        public NotEnoughCoins(TaskCompletionSource<bool> result)
        {
            this.result = result;
        }

        protected override void OnAddedToStage(object sender, EventArgs e)
        {
            base.OnAddedToStage(sender, e);

            coinPack.GetPlayable().Play(StartShowAnimation);
        }

        protected override void OnRemovedFromStage(object sender, EventArgs e)
        {
            // Completion happens before base cleanup; after a shop tap this method leaves the task
            // uncompleted.
            if (resultValue == false && PurchaseFailedDialog.MyResultValue == false)
            {
                result.SetResult(resultValue);
            }

            base.OnRemovedFromStage(sender, e);
        }

        private void StartShowAnimation()
        {
            bg.GotoAndStop(TemplateBg.BgLabel.BG_DOWNARROW);
            // Once the button's "new" label finishes, the button moves on to frame 2.
            MovieClipUtils.PlayMCAndCallback(btnShop, "new", () => btnShop.GotoAndPlayStop(2));
        }

        private void Close()
        {
            viewsManager.Close(this);
        }

        private void BtnShop_TouchTap(object sender, TouchEventArgs touchEvent)
        {
            // Set first so that a later removal does not complete the task with false.
            resultValue = true;
            ShopController.OpenTo(null, ShopItemType.FOR_MONEY);
        }

        private void BtnClose_TouchTap(object sender, TouchEventArgs touchEvent)
        {
            Close();
        }

        public override InteractiveObject BackKeyHandler
        {
            get
            {
                return btnClose;
            }
        }

        void IFastAccess.SetFastValue(int token, int level, object value)
        {
            switch (this.FastGetTokenKey(token, level))
            {
                default:
                {
                    this.FastSetFallback(token, level, value);
                    break;
                }
            }
        }

        private static System.Collections.Generic.Dictionary<FastTokenKey, int> __FastAccessMap;
    }
}
