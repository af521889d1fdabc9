/*
 * Popup that shows event information with a localized title, taken from the text id in
 * EventBaseMenu.m_sTitleId. When it is shown it plays a popup sound and turns off
 * UIUtils.JUVibrateEnabled. That flag is turned back on when the show-screen interval completes.
 * Tapping close slides the top-left and bottom-right parts out together, and the popup-close sound
 * and Close() run once the top-left slide finishes.
 */
using Ixtarex.Aspects;
using Ixtarex.Engine.UI.Flash.Display;
using UserInterface.Components;
using System;
using System.Runtime.CompilerServices;
using UserInterface.MovieClips;
using Ixtarex.Engine;

namespace UserInterface.Screens
{
    public class EventInfo : UIMenu
    {
        public UIButton btnClose;
        public TemplateBg bg;
        public Ixtarex.Engine.UI.Flash.Text.Textfield textTitle;
        public Ixtarex.Engine.UI.Flash.Text.Textfield textTop;
        public Ixtarex.Engine.UI.Flash.Text.Textfield textBottom;
        public MovieClip top;
        public MovieClip bottom;

        public override InteractiveObject BackKeyHandler
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
            {
                return btnClose;
            }
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        protected override void OnAddedToStage(object sender, EventArgs e)
        {
            base.OnAddedToStage(sender, e);
            SetApplicableFastValue(AspectSortFast.FindToken("Title"), 0, LocalizationManager.gaC(EventBaseMenu.m_sTitleId));

            StartShowAnimation();

            // The tap handler is added after the show animation starts and removed again in
            // OnRemovedFromStage.
            btnClose.TouchTap += BtnClose_TouchTap;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        protected override void OnRemovedFromStage(object sender, EventArgs e)
        {
            base.OnRemovedFromStage(sender, e);
            btnClose.TouchTap -= BtnClose_TouchTap;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private void StartShowAnimation()
        {
            UIUtils.JUVibrateEnabled = false;
            IGlobalActions.Get().PlaySFX(UISounds.Popup.Value);
            // The explicit cast throws if ShowScreenInterval returns something that is not a
            // Timer.
            var showScreenInterval = (Timer)ShowScreenInterval();
            showScreenInterval.SetCompleteFunction(() =>
            {
                // Vibration stays off for the whole show animation and comes back only through
                // this completion callback.
                UIUtils.JUVibrateEnabled = true;
            });
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private void BtnClose_TouchTap(object sender, TouchEventArgs touchEvent)
        {
            var topLeft = SmoothTopLeftOut();
            SmoothBottomRightOut();

            // Only the top-left slide is waited on, so closing depends on that animation
            // finishing, not on the bottom-right one.
            StartCoroutineAfter(topLeft, () =>
            {
                IGlobalActions.Get().PlaySFX(UISounds.PopupClose.Value);
                Close();
            });
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public EventInfo()
        {
        }
    }
}
