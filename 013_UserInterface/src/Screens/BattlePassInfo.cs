/*
 * Shows the battle pass info screen, which BattlePass opens from its info button, with a localized
 * close button that removes the screen. The close handler is attached in OnAddedToStage through
 * StartShowAnimation and detached in OnRemovedFromStage, so each stay on the stage holds one
 * subscription.
 */
using Game;
using Game.SideProgress;
using Game.SocialEvents;
using Game.SocialEvents.Rewarding;
using Ixtarex.Aspects;
using Ixtarex.Engine.UI.Animation;
using Ixtarex.Engine.UI.Controls;
using Ixtarex.Engine.UI.Flash.Display;
using Ixtarex.Engine.UI.Flash.Text;
using Ixtarex.Engine.UI.Input;
using System;
using System.Reactive.Disposables;
using UserInterface.Components;
using UserInterface.MovieClips;
using Ixtarex.Engine.UI.Diagnostics;
using Ixtarex.Engine.UI;

namespace UserInterface.Screens
{
    public class BattlePassInfo : UIMenu
    {
        public TemplateBg bg;
        public UITimer timer;
        public Textfield textTitle;
        public MovieClip content;
        public MovieClip battlePassImage;
        public MovieClip stars;
        public UIButton btnClose;

        /// <summary>
        /// The device back key is routed to btnClose, so it closes the screen just as a tap does.
        /// </summary>
        public override InteractiveObject BackKeyHandler => this.btnClose;

        protected override void OnAddedToStage(object sender, EventArgs e)
        {
            base.OnAddedToStage(sender, e);
            // Reports the same screen type string as the main BattlePass screen.
            base.m_GameScreenType = "BattlePass";

            this.StartShowAnimation();
        }

        void StartShowAnimation()
        {
            this.btnClose.visible = true;
            UIUtils.LocalizeTextfield(this.btnClose.Textfield, "CORE_BUTTON_CLOSE");
            // The handler is added each time the screen is added to the stage; it is removed
            // when the screen is removed from the stage.
            this.btnClose.TouchTap += BtnClose_TouchTap;
        }

        void BtnClose_TouchTap(object sender, TouchEventArgs touchEvent)
        {
            this.KillMySelf();
            // Marks the tap as handled after the screen has been removed through KillMySelf.
            touchEvent.handled = true;
        }

        void StartHideAnimation()
        {
        }

        protected override void OnRemovedFromStage(object sender, EventArgs e)
        {
            base.OnRemovedFromStage(sender, e);
            this.btnClose.TouchTap -= BtnClose_TouchTap;
        }

        private void BuyBattlePassInfo_EnterFrame(object sender, EventArgs e)
        {
        }
    }
}
