/*
 * A piggy bank menu that keeps a PiggyBankManager reference, a progress bar, a UITimer, clips for
 * the current, minimum and maximum gold packs, and buy, info and close buttons. Alongside these it
 * has its own Flash display Timer with a tick handler, a cancellation source, and a callback
 * shaped to receive a store transaction's result. A static method tagged Debug("UI") can be called
 * without an instance, and the back key goes to the close button.
 */
using System;
using System.Threading;
using System.Collections.Generic;
using Ixtarex.Templates;
using Ixtarex.Aspects;
using Ixtarex.Collections;
using Ixtarex.Engine;
using Ixtarex.Engine.Input;
using Ixtarex.Engine.UI;
using Ixtarex.Engine.UI.Flash.Display;
using Ixtarex.Engine.UI.Flash.Events;
using Ixtarex.Engine.UI.Flash.Text;
using Ixtarex.Engine.UI.Diagnostics;
using Ixtarex.Engine.UI.Controls;
using Ixtarex.Logs;
using Game.Components;
using Game;
using UserInterface.Redirections;
using Text = Ixtarex.Engine.UI.Flash.Text.Textfield;
using MovieClip = Ixtarex.Engine.UI.Flash.Display.MovieClip;
using Timer = Ixtarex.Engine.UI.Flash.Display.Timer;
using CustomData = System.Collections.Generic.Dictionary<string, object>;
using UserInterface.Components;
using UserInterface.MovieClips;

namespace UserInterface.Screens
{
    [Ixtarex.Aspects.SparkCompiled]
    public partial class PiggyBank : UIMenu
    {
        // Text fields
        public Text textTitle;
        public Text textDesc;
        public Text textMin;
        public Text textMax;
        public Text textProgress;
        public Text textFull;
        public Text textShopDesc;

        // MovieClips
        public MovieClip render;
        public MovieClip renderStars;
        public MovieClip goldPackCurrent;
        public MovieClip goldPackMin;
        public MovieClip goldPackMax;
        public MovieClip iconTickMin;
        public MovieClip iconTickMax;
        public MovieClip bubble;

        // UI Components
        public TemplateBg bg;
        public UITimer timer;
        public UIProgressBar progressBar;
        public UIButton btnBuy;
        public UIButton btnInfo;
        public UIButton btnClose;

        // Private Fields
        private Game.Components.PiggyBank.PiggyBankManager piggy;

        /// <summary>
        /// Adds no members to the base redirection, so it differs from other redirections only by
        /// its type.
        /// </summary>
        public class Redirection : UserInterface.Redirections.Redirection
        {
        }

        protected override void OnAddedToStage(object sender, EventArgs e)
        {
        }

        protected override void OnRemovedFromStage(object sender, EventArgs e)
        {
        }

        private void SetRedirections()
        {
        }

        private void InitUI()
        {
        }
        /// <summary>
        /// The Timer alias names the Flash display Timer, not System.Threading.Timer, even though
        /// System.Threading is imported. A using alias takes precedence over a type brought in by a
        /// namespace import.
        /// </summary>
        Timer myTimer;
        GameObject piggyObject;
        EmbeddedAnimatorComponent animator;
        /// <summary>
        /// Both parameters default to null, so MyTimer_Tick() can be called directly to run a tick
        /// without a timer event.
        /// </summary>
        private void MyTimer_Tick(object sender = null, EventArgs e = null)
        {
        }
        private void StartShowAnimation()
        {
        }
        private void BtnBuy_TouchTap(object sender, TouchEventArgs touchEvent)
        {
        }

        /// <summary>
        /// Takes the sync result and the transaction type, followed by a string, an int and a
        /// string, so it fits only a delegate of that exact shape.
        /// </summary>
        private void OnTransactionFinishedWithResult(Game.Online.SyncTransactionResult transactionResult, Game.Online.TransactionHandler.TransactionType arg2, string arg3, int arg4, string arg5)
        {
        }

        private void BtnInfo_TouchTap(object sender, TouchEventArgs touchEvent)
        {
        }

        CancellationTokenSource cancellationSource;
        private void BtnClose_TouchTap(object sender, TouchEventArgs touchEvent)
        {
        }
        private void Close()
        {
        }
        private void StartHideAnimation()
        {
        }
        /// <summary>
        /// Shows the popup for buying the piggy bank
        /// </summary>
        [Debug("UI")]
        public static void ShowPiggyBankPurchase()
        {
        }

        public override InteractiveObject BackKeyHandler => btnClose;
    }
}
