/*
 * Error popup for a failed purchase. It shows the given message and "ERROR" with the code, and
 * plays a crab animation on the render clip as a chain of clips: Appear, then Out of power, then
 * Idle. Each time a single animation ends, the animator moves on to the next clip and plays it
 * looping, and stops advancing after the last one. Tapping OK closes the popup. When neither
 * instant IAP nor an Xperia IAP is present, it also opens the in-app shop. Leaving the stage
 * disposes the background and removes the animator component and its listener.
 */
using System;
using Ixtarex.Engine;
using Ixtarex.Engine.UI.Flash.Display;
using Ixtarex.Engine.UI.Flash.Text;
using UserInterface.Components;
using UserInterface.MovieClips;
using Ixtarex.CaptainPlanet;
using Ixtarex.Aspects;

namespace UserInterface.Screens
{
    public class TransactionFailed : UIMenu
    {
        public TemplateBg bg;
        public Textfield textTitle;
        public Textfield textDesc;
        public MovieClip render;
        public UIButton btnOk;

        private System.Collections.Generic.List<GameObject> fadeObjects = null;
        private EmbeddedAnimatorComponent crabAnimator;
        private string[] crabAnimationClips;
        private int currentCrabAnimationClipIndex;
        private System.Threading.CancellationTokenSource cts;

		/// <summary>
		/// The texts are set in the constructor, so they are already in place before the popup is
		/// staged.
		/// </summary>
		public TransactionFailed(string message, string code): base("TransactionFailed", true, GlobalUIManager.GetMenuPath("Menu/TransactionFailed"))
        {
            textDesc.text = message;
            textTitle.text = $"ERROR {code}";

            // The array order sets the play order. Index 0 (Appear) is shown first, and the end
            // handler walks forward to index 2 (Idle).
            crabAnimationClips = new string[] { FlashUtil.getPlayMovieClipName(render, Singleton<GameFlashUtils>.instance.GetClipIndex(render, "Appear")), 
                                                FlashUtil.getPlayMovieClipName(render, Singleton<GameFlashUtils>.instance.GetClipIndex(render, "Out of power")),
                                                FlashUtil.getPlayMovieClipName(render, Singleton<GameFlashUtils>.instance.GetClipIndex(render, "Idle")) };
        }

        protected override void OnAddedToStage(object sender, EventArgs e)
        {
            base.OnAddedToStage(sender, e);
            
            btnOk.TouchTap += this.BtnOk_TouchTap;

            // The chain restarts from the first clip on every staging, because a new animator
            // component is created here.
            currentCrabAnimationClipIndex = 0;
            crabAnimator = GameObject.AddCmp<EmbeddedAnimatorComponent>(EmbeddedAnimatorComponent.CreateAnimator(x => x.SetTarget(render)));

            crabAnimator.Animator.AddEventListener(AnimatorEvent.SINGLE_ANIMATION_END, CrabAnimator_EventHandlers);
            var renderMovieClip = FlashUtil.getMovieClip(render, FlashUtil.getPlayMovieClipName(render, Singleton<GameFlashUtils>.instance.GetClipIndex(render, "Appear")));
            // Every child movie clip inside the Appear clip is stopped, so nested animations do
            // not run before the animator drives the render.
            foreach (MovieClip animObj in FlashUtil.getMovieClips(renderMovieClip, ""))
            {
                animObj.Stop();
            }
            // Frame 1 of the Appear clip is forced as the starting pose. The later clips are
            // reached only through CrabAnimator_EventHandlers.
            crabAnimator.Animator.ForceToFrame(crabAnimationClips[currentCrabAnimationClipIndex], 1);
        }

        private void BtnOk_TouchTap(object sender, TouchEventArgs touchEvent)
        {
            // Both branches detach the handler first, so a second tap during the closing animation
            // has no effect.
            if (UserInterface.Common.GameManager.IsInstantIAP || XperiaMessageManager.XperiaIAP != null)
            {
                btnOk.TouchTap -= this.BtnOk_TouchTap;
                // The hide animation is played first, and the button is hidden and the popup
                // killed only when it completes.
                this.fAnimationSelector(false, false, delegate
                {
                    btnOk.Hide();
                    KillMySelf(sender);
                });
            }
            else
            {
                btnOk.TouchTap -= this.BtnOk_TouchTap;
                btnOk.Hide();
                KillMySelf(sender);

                // The shop opens only when the tap came from a GameObject, and its result callback
                // is ignored.
                if (sender is GameObject)
                {
                    GenericUIManager.Instance.OpenInAppsShopWrapper(delegate(uint reason)
                    {
                    });
                }
            }
        }

        private void CrabAnimator_EventHandlers(object sender, AnimatorEventArgs e)
        {
            // The index advances only while it is below the last slot. Example: with 3 clips,
            // endings at index 0 and 1 move to 1 and 2, and an ending at index 2 changes nothing.
            if ((e.Type == AnimatorEvent.SINGLE_ANIMATION_END) && currentCrabAnimationClipIndex < crabAnimationClips.Length - 1)
            {
                this.currentCrabAnimationClipIndex++;
                // Each new clip is forced to frame 1 and then played from frame 0 in forward loop
                // mode.
                crabAnimator.Animator.ForceToFrame(crabAnimationClips[currentCrabAnimationClipIndex], 1);
                crabAnimator.Animator.GoToFrame(crabAnimationClips[currentCrabAnimationClipIndex], 0, AnimatorPlayMode.PlayForwardLoop);
            }
        }

        protected override void OnResize(object sender, EventArgs e)
        {
            base.OnResize(sender, e);

            this.bg.Resize();
        }

        protected override void OnRemovedFromStage(object sender, EventArgs e)
        {
            if (this.bg != null)
            {
                this.bg.Dispose();
                this.bg = null;
            }

            // The listener is removed before the component is removed, so no end event reaches a
            // screen that has left the stage.
            if (this.crabAnimator != null)
            {
                this.crabAnimator.Animator.RemoveEventListener(AnimatorEvent.SINGLE_ANIMATION_END, CrabAnimator_EventHandlers);
                GameObject.RemoveComponent(this.crabAnimator);
                this.crabAnimator = null;
            }

            base.OnRemovedFromStage(sender, e);
        }

        /// <summary>
        /// The hardware back key acts like the OK button.
        /// </summary>
        public override InteractiveObject BackKeyHandler => btnOk;
    }
}
