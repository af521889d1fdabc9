/*
 * A popup for a missing internet connection, showing a localized title and description, optional
 * retry and close buttons, and a crab animation loaded from the render clip's path. Whoever opens
 * it can await OpenPopup, or a TaskCompletionSource passed to the constructor; retry, close and
 * the back key all complete that source, which lets the awaiting code continue. Retry also raises
 * OnBeforeStartedHandlingNoInternet before completing. Leaving the stage unhooks the buttons,
 * recycles the loaded objects and drops the completion source, so a later OpenPopup starts a fresh
 * wait.
 */
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using Game.Components;
using Ixtarex.Aspects;
using Ixtarex.Engine;
using Ixtarex.Engine.UI.Flash.Display;
using Ixtarex.Engine.UI.Flash.Geom;
using Ixtarex.Engine.UI.Flash.Text;
using UserInterface.Components;
using Ixtarex.Engine.UI.Flash.Events;

namespace UserInterface.Screens
{
    public class PostProgressNoInternet : UIMenu
    {
        public TemplateBg bg;
        public Textfield textTitle;
        public Textfield textDesc;
        public MovieClip render;
        public UIButton btnRetry;
        public UIButton btnClose;

        public event Action OnBeforeStartedHandlingNoInternet;

        /// <summary>
        /// Handed to Fs.LoadAsync for the crab; whatever it holds is recycled and cleared when the
        /// popup leaves the stage.
        /// </summary>
        private List<GameObject> fadeObjects = new List<GameObject>();
        private EmbeddedAnimatorComponent crabAnimator;
        /// <summary>
        /// Index 0 plays first and is followed by index 1; after index 1 ends nothing further is
        /// played.
        /// </summary>
        private string[] crabAnimationClips = { "crab_revived", "stand" };
        private string descId;
        private string titleId = "UI.PostProgressNoInternetTitle";
        private bool enableRetryButton;
        private bool enableCloseButton;
        private int currentCrabAnimationClipIndex;
        /// <summary>
        /// Completed by retry, close or back; may come from the constructor or be created by
        /// OpenPopup.
        /// </summary>
        private TaskCompletionSource<bool> tcs;

        /// <summary>
        /// The screen the popup shows over (set by the screen that opens it).
        /// </summary>
        public UIMenu gameStateTemplate;

        /// <summary>
        /// With this constructor descId stays null, so EnableNoInternetPhase falls back to the
        /// default description id.
        /// </summary>
        public PostProgressNoInternet()
        {
            
        }

        /// <summary>
        /// Waits until the player retries, closes the popup or presses back; then, when closeMenu,
        /// the popup leaves the menu stack.
        /// </summary>
        public async Task OpenPopup(bool closeMenu)
        {
            // A source given to the constructor is kept, so its owner and OpenPopup wait on the
            // same task.
            if (this.tcs == null)
                this.tcs = new TaskCompletionSource<bool>();
            await this.tcs.Task;
            // The menu is removed by this popup's Name only after the wait ends.
            if (closeMenu)
                Ixtarex.Engine.UI.Controls.MenuStack.Instance.TryRemoveMenu(this.Name);
        }

        public PostProgressNoInternet(string descId, string titleId = "UI.PostProgressNoInternetTitle", bool enableCloseButton = true, bool enableRetryButton = true, TaskCompletionSource<bool> tcs = null)
        {
            this.titleId = titleId;
            this.descId = descId;
            this.enableRetryButton = enableRetryButton;
            this.enableCloseButton = enableCloseButton;
            this.tcs = tcs;
        }

        protected override void OnAddedToStage(object sender, EventArgs e)
        {
            base.OnAddedToStage(sender, e);
            this.btnRetry.TouchTap += BtnRetry_TouchTap;
            this.btnClose.TouchTap += BtnClose_TouchTap;
            // Runs on every add to the stage, so texts, button visibility and the crab are set up
            // again from the stored fields.
            EnableNoInternetPhase(descId);
        }

        public void EnableNoInternetPhase(string descID)
        {
            // A null or empty id falls back to the default description id.
            this.descId = string.IsNullOrEmpty(descID) ? "UI.PostProgressNoInternetDesc" : descID;

            async Task Ok(MovieClip render)
            {
                var crab = await Fs.LoadAsync<GameObject>(render.LocalPath + "Crab.bin", this.fadeObjects, null);
                this.currentCrabAnimationClipIndex = 0;
                this.crabAnimator = crab.GetComponentInChildren<EmbeddedAnimatorComponent>();

                // The handler is registered for the clip's name before that clip is played, so its
                // end is reported.
                this.crabAnimator.AddEventHandler(this.CrabAnimator_EventHandlers, this.crabAnimationClips[this.currentCrabAnimationClipIndex]);
                this.crabAnimator.Play(this.crabAnimationClips[this.currentCrabAnimationClipIndex]);
            }

            this.textTitle.Text = Ctx.localization.GetString(titleId);
            this.textDesc.Text = Ctx.localization.GetString(this.descId);
            this.render.visible = false;
            this.btnRetry.Visible = this.enableRetryButton;
            this.btnClose.Visible = this.enableCloseButton;

            // The load is not awaited, so texts and buttons are set before the crab appears.
            Ok(this.render);
        }

        private void CrabAnimator_EventHandlers(object sender, AnimatorEventArgs e)
        {
            if (e.Name == AnimatorEventArgs.ClipEnd)
            {
                // When "stand" (index 1) ends, the sequence stops here instead of looping back to
                // the first clip.
                if (this.currentCrabAnimationClipIndex == 1)
                {
                    return;
                }

                // Traced: index 0 ends, (0 + 1) % 2 = 1, so "stand" is registered and played; its
                // end then hits the return above.
                this.currentCrabAnimationClipIndex = (this.currentCrabAnimationClipIndex + 1) % 2;
                this.crabAnimator.AddEventHandler(this.CrabAnimator_EventHandlers, this.crabAnimationClips[this.currentCrabAnimationClipIndex]);
                this.crabAnimator.Play(this.crabAnimationClips[this.currentCrabAnimationClipIndex]);
            }
        }


        protected override void OnResize(object sender, EventArgs e)
        {
            this.bg.ApplyOffset(this.Ctx.uiContext.Offset);
            this.Ctx.uiContext.ApplyOffsetTopScreen(this.textTitle);

            float shift = 100f;
            float w, h;
            this.Ctx.uiContext.GetGameObjectSize(this.btnClose, out w, out h);
            this.btnClose.x = (this.bg.x + this.bg.width * 0.5f) - (w + shift);
            this.btnClose.y = (this.bg.y - this.bg.height * 0.5f) + (h + shift);

            this.Ctx.uiContext.GetGameObjectSize(this.btnRetry, out w, out h);
            this.btnRetry.x = 0f;
            // Retry sits at x 0, two button heights above the bg's larger-y edge, e.g. bg.y 0,
            // height 800, h 60 gives 340.
            this.btnRetry.y = this.bg.y + this.bg.height * 0.5f - h*2f;
        }

        private void BtnRetry_TouchTap(object sender, TouchEventArgs touchEvent)
        {
            if (touchEvent.type == TouchEvent.END)
            {
                this.btnRetry.Visible = false;
                this.bg.TaskHide(2f, 0.2f);

                // The event is raised before the task is completed, so its listeners run ahead of
                // the completion.
                this.OnBeforeStartedHandlingNoInternet?.Invoke();
                this.HandleWithNoInternetHandler();
            }
        }

        private void HandleWithNoInternetHandler()
        {
            // TrySetResult ignores a second completion, e.g. retry followed by back, and a null
            // source makes this a no-op.
            this.tcs?.TrySetResult(true);
        }

        private void BtnClose_TouchTap(object sender, TouchEventArgs touchEvent)
        {
            if (touchEvent.type==TouchEvent.END)
            {
                this.btnClose.Visible = false;
                this.bg.TaskHide(2f, 0.2f);

                this.Close();
            }
        }
        
        /// <summary>
        /// Completes the wait first, then resets the screen.
        /// </summary>
        private void Close()
        {
            this.HandleWithNoInternetHandler();
            this.Ctx.uiContext.ResetScreen();
        }

        protected override void OnRemovedFromStage(object sender, EventArgs e)
        {
            base.OnRemovedFromStage(sender, e);
            this.btnRetry.TouchTap -= BtnRetry_TouchTap;
            this.btnClose.TouchTap -= BtnClose_TouchTap;
            // fadeObjects is created with the field, so this return only triggers if it was set to
            // null; it would also skip clearing tcs.
            if (this.fadeObjects == null)
                return;
            
            var n = this.fadeObjects.Count;
            for (int i = 0; i < n; ++i)
                fadeObjects[i].Recycle();
            this.fadeObjects.Clear();
            
            // Dropping the completed source makes the next OpenPopup create a new one instead of
            // returning at once.
            this.tcs = null;
        }

        /// <summary>
        /// The back key closes the popup like the close button, without hiding the button or the
        /// background, and hands back no button.
        /// </summary>
        public override InteractiveObject BackKeyHandler
        {
            get {
                this.Close();

                return null;
            }
        }
    }
}
