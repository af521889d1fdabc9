/*
 * Shows the popup for running out of tries in the ten-level challenge. It displays localized title
 * and next-life texts and a countdown to the next slot, taken from the event's TicksNextSlot
 * stream. The texts are set in the constructor and set again each time the popup reaches the
 * stage. Closing first runs the event's next-line use case and closes the popup only after that
 * completes. The countdown subscription is disposed when the popup leaves the stage.
 */
using System;
using Game.Collections;
using Game.SocialEvents.ConcreteEvents.TenLevelChallengeEvent;
using Ixtarex.Engine;
using Ixtarex.Engine.UI.Flash;
using Ixtarex.Engine.UI.Flash.Display;
using Ixtarex.Engine.UI.Flash.Text;
using UserInterface.Components;
using UserInterface.MainMenuCommands;
using UserInterface.Redirections;
using static Game.Utils.SocialEventsUtils;

namespace UserInterface.Screens
{
    public partial class TenLevelChallengeOutOfTries : UIMenu
    {
        public TemplateBg bg;
        public Textfield textOutOfTries;
        public Textfield textNextLife;
        public Textfield textNextLifeTime;
        public MovieClip iconLevelChallengeLife;
        public MovieClip bubble;
        public MovieClip render;
        public UIButton btnClose;
        
        private IDisposable ticker;
        private IDisposable btnCloseTouchTap;

        private TenLevelChallengeEvent TenLevelChallengeEvent =>
            DependencyResolver.Current.GetService<TenLevelChallengeEvent>();

        protected override void OnAddedToStage(object sender, EventArgs e)
        {
            this.textOutOfTries.ApplyHebrewFontFormatWhenNeeded();
            
            textOutOfTries.htmlText = I18n.getInstance().GetLocalizedString(LocalizedString.PUZZLE_OUT_OF_LIVES_TITLE);
            StyleableTextInitializer.lbl_ttf(this.textNextLife,
                (int) LocalizedString.STANDARD_POPUP_NEXT_LIFE_AVAILABLE);
            
            // Converts each value from TicksNextSlot to a unit signal and writes the remaining
            // time into textNextLifeTime.
            this.ticker = this.TenLevelChallengeEvent
                .TicksNextSlot
                .ToUnit()
                .TimeToText(this.textNextLifeTime)
                .Subscribe();
            
            // A new close handler is attached each time the popup is added to the stage.
            this.btnClose.TouchTap += (tapSender, touchEvent) => this.HandleBtnCloseTap(touchEvent);
        }

        /// <summary>
        /// Reschedules itself through DelayedInvoke with a delay of 1.0 on each call.
        /// </summary>
        private void UpdateRemainingTime() 
            => this.DelayedInvoke(UpdateRemainingTime, 1.0f);

        private void Close() => this.BtnClose_TouchTap(this, null);

        protected override void OnRemovedFromStage(object sender, EventArgs args)
        {
            // Ends the countdown so it stops writing to the text field once the popup is gone.
            this.ticker?.Dispose();
            this.btnCloseTouchTap?.Dispose();
        }

        public override InteractiveObject BackKeyHandler => this.btnClose;

        public TenLevelChallengeOutOfTries()
        {
            this.textOutOfTries.htmlText = I18n.getInstance().GetLocalizedString(LocalizedString.PUZZLE_OUT_OF_LIVES_TITLE);
            this.textNextLife.htmlText   = I18n.getInstance().GetLocalizedString(LocalizedString.STANDARD_POPUP_NEXT_LIFE_AVAILABLE);
        }

        /// <summary>
        /// BtnClose_TouchTap runs only after the observable returned by the next-line use case
        /// emits.
        /// </summary>
        private void HandleBtnCloseTap(Ixtarex.Engine.UI.Flash.Display.TouchEventArgs touchEvent)
            => this.TenLevelChallengeEvent
                   .GetNextLineUseCase()
                   .Execute()
                   .ToUnit()
                   .Subscribe(_ => this.BtnClose_TouchTap(this, null));
    }
}
