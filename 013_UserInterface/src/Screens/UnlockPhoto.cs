/*
 * Popup that unlocks a story photo. Show hides both buttons and, behind a fade, plays the story
 * through a RenderMultiViewStory component added to the story. When the loop was not cancelled, it
 * switches the photo to its second frame and shows the resulting entity. After an unfade and a
 * wait-and-teardown step, the close button appears and a "played" impression is logged. Close
 * cancels the shared token and kills the screen. Leaving the stage disposes the background, fades,
 * and hands the player back to gameplay with the welcome screen flagged.
 */
using System;
using Game.Scripts.Events;
using Ixtarex.Aspects;
using Ixtarex.Engine;
using Ixtarex.Engine.UI.Flash.Display;
using Ixtarex.Engine.UI.Flash.Text;
using UserInterface.Components;

namespace UserInterface.Screens
{
    public class UnlockPhoto : UIMenu
    {
        public TemplateBg bg;
        public Textfield textTitle;
        public Textfield textDesc;
        public UIButton btnShow;
        public UIButton btnClose;
        public MovieClip photo;
        public MovieClip render;

        private System.Collections.Generic.List<object> fadeObjects = null;
        private Game.Story story;
        private System.Threading.CancellationTokenSource cancellationTokenSource;

		public UnlockPhoto(Game.Story story): base("UnlockPhoto", true,GlobalUIManager.GetMenuPath("Menu/UnlockPhoto"))
        {
            // The story is kept for the playback in BtnShow_TouchTap and for the impression names.
            this.story = story;
        }

        protected override void OnAddedToStage(object sender, EventArgs e)
        {
            base.OnAddedToStage(sender, e);

            this.btnShow.TouchTap += this.BtnShow_TouchTap;
            this.btnClose.TouchTap += this.BtnClose_TouchTap;
        }

        protected override void OnRemovedFromStage(object sender, EventArgs e)
        {
            // Both buttons are detached before base teardown, so taps during the closing fade do
            // nothing.
            this.btnShow.TouchTap -= this.BtnShow_TouchTap;
            this.btnClose.TouchTap -= this.BtnClose_TouchTap; 

            base.OnRemovedFromStage(sender, e);

            if (this.bg != null)
            {
                this.bg.Dispose();
                this.bg = null;
            }

            if (this.fadeObjects != null)
            {
                this.fadeObjects.Clear();
                this.fadeObjects = null;
            }

            // This runs on every removal. The callback hides the photo, sets ShowWelcomeScreen,
            // starts gameplay, switches the UI state to GAMEPLAY_UI and logs a close impression
            // named after the story.
            GenericUIManager.Instance.CentralEventSystem.Fade(2, () =>
            {
                this.photo.visible = false;
                PlayerManager.instance.GetLocalPlayer().ShowWelcomeScreen = true;
                PlayerManager.instance.GetLocalPlayer().StartInGameplay();
                GlobalUIManager.instance.CurrentState = GlobalUIStates.GAMEPLAY_UI;
                CustomLogManager.LogImpression($"unlockPhoto_close_{story.name}");
            });
        }

        private void BtnShow_TouchTap(object sender, TouchEventArgs touchEvent)
        {
            // Both buttons are hidden during playback. Only btnClose is shown again, and only when
            // nothing was cancelled.
            btnShow.Hide();
            btnClose.Hide();

            GenericUIManager.Instance.CentralEventSystem.Fade(1, async () =>
            {
                this.photo.gotoAndStop(1);
                this.photo.visible = true;

                // Any earlier token is cancelled before it is replaced, so a playback that is
                // still running stops.
                this.cancellationTokenSource?.Cancel();
                this.cancellationTokenSource = new System.Threading.CancellationTokenSource();
                var render_multi_view_story = story.AddCmp<RenderMultiViewStory>();
                // The same token instance is captured again in the unfade callback through the
                // field, so a Close tap cancels both awaited steps.
                var isCancelled = await render_multi_view_story.LoopStorySimple(b => b.SetStoryClip(story), cancellationTokenSource.Token);
                
                if (!isCancelled)
                {
                    this.photo.gotoAndStop(2);
                    // The view entity is shown when the story has one, otherwise the first setup
                    // entity is shown.
                    if (render_multi_view_story.HasView)
                    {
                        render_multi_view_story.ViewEntity.Show();
                    }
                    else
                    {
                        render_multi_view_story.FirstSetupEntity.Show();
                    }
                }

                // The unfade runs even when the loop was cancelled. Only showing the close button
                // and logging depend on the second result.
                GenericUIManager.Instance.CentralEventSystem.Unfade(.5f, async () =>
                {
                    isCancelled = await render_multi_view_story.WaitAndTeardown(2000, cancellationTokenSource.Token);
                    if (!isCancelled)
                    {
                        btnClose.Show();
                        CustomLogManager.LogImpression($"unlockPhoto_played_{story.name}");
                    }
                });
            });
        }

        private void BtnClose_TouchTap(object sender, TouchEventArgs touchEvent)
        {
            // Cancelling first makes the pending awaits return cancelled, so the close button is
            // not shown again on a screen that is being killed.
            this.cancellationTokenSource?.Cancel();
            GameObject.RemoveComponent<RenderMultiViewStory>();
            this.KillMySelf(sender);
        }

        /// <summary>
        /// The hardware back key acts like the close button.
        /// </summary>
        public override InteractiveObject BackKeyHandler => this.btnClose;
    }
}
