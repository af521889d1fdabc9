/*
 * A closing screen for the last level: tapping close (on touch end) or pressing back returns the
 * UI to its root screen and then shows an interstitial for the FinalLevelEnd context. The close
 * handler is attached when the screen enters the stage and detached when it leaves, so a removed
 * screen no longer reacts to taps. The layout keeps the close button inset from a corner of the
 * background.
 */
using System;
using UserInterface.Components;
using UserInterface.Screens;
using Ixtarex.Engine;
using Ixtarex.Engine.UI.Flash.Display;
using Ixtarex.Engine.UI.Flash.Geom;
using Ixtarex.Engine.UI.Flash.Text;
using Ixtarex.Aspects;
using Ixtarex.Engine.UI.Flash.Events;

namespace UserInterface.Screens
{
    public class PostFinalLevel : UIMenu
    {
        public TemplateBg bg;
        public Textfield textTitle;
        public Textfield textDesc;
        public UIButton btnClose;
        public MovieClip render_0;
        public MovieClip render_1;
        public MovieClip render_2;
        public MovieClip fx;

        protected override void OnAddedToStage(object sender, EventArgs e)
        {
            base.OnAddedToStage(sender, e);
            this.btnClose.TouchTap += BtnClose_TouchTap;
        }

        protected override void OnRemovedFromStage(object sender, EventArgs e)
        {
            base.OnRemovedFromStage(sender, e);
            this.btnClose.TouchTap -= BtnClose_TouchTap;
        }

        protected override void OnResize(object sender, EventArgs e)
        {
            this.bg.ApplyOffset(this.Ctx.uiContext.Offset);
            this.Ctx.uiContext.ApplyOffsetBottomScreen(this.textTitle);

            float shift = 100f;
            float w, h;
            this.Ctx.uiContext.GetGameObjectSize(this.btnClose, out w, out h);
            // Inset by the button size plus 100 from the bg's right edge, e.g. bg.x 0, width 1000,
            // w 80 gives 500 - 180 = 320.
            this.btnClose.x = (this.bg.x + this.bg.width * 0.5f) - (w + shift);
            // Inset the same way from the bg's smaller-y edge, e.g. bg.y 0, height 800, h 80 gives
            // -400 + 180 = -220.
            this.btnClose.y = (this.bg.y - this.bg.height * 0.5f) + (h + shift);
        }

        private void BtnClose_TouchTap(object sender, TouchEventArgs touchEvent)
        {
            if (touchEvent.type == TouchEvent.END)
            {
                this.Ctx.uiContext.PopToRoot();
                this.Ctx.interstitialService.Show(Game.Components.Interstitial.InterstitialContext.FinalLevelEnd);
            }
        }

        /// <summary>
        /// The getter itself does the navigation and returns null, so no button is handed back to
        /// be tapped.
        /// </summary>
        public override InteractiveObject BackKeyHandler
        {
            get
            {
                this.Ctx.uiContext.PopToRoot();
                this.Ctx.interstitialService.Show(Game.Components.Interstitial.InterstitialContext.FinalLevelEnd);
                return null;
            }
        }
    }
}
