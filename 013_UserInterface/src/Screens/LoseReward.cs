/*
 * Shows a panel whose entrance waits for the current screen to be captured into backgroundTexture.
 * It then zooms, fades in and scales the background, fades in the icon group and slides the
 * confirm button in. When that sequence ends, the panel becomes interactive and an async loop
 * keeps triggering the character's idle animation and rotating the ray while the screen is visible
 * and not disposed. Tapping confirm dispatches EventClosed. The tap handler is attached on each
 * add and removed on each remove.
 */
using Ixtarex.CaptainPlanet;
using Ixtarex.Engine;
using Ixtarex.Engine.UI.Controls;
using Ixtarex.Engine.UI.Flash.Display;
using Ixtarex.Engine.UI.Flash.Events;
using Ixtarex.Engine.UI.Flash.Text;
using System;
using UserInterface.Components;
using UserInterface.MovieClips;
using UserInterface.Utils;
using Game.Rewards;
using Game.Lottery.Data;
using System.Collections.Generic;
using Ixtarex.Engine.UI.Animation;
using Ixtarex.Aspects;
using Game.DataTables;

namespace UserInterface.Screens
{
    // The screen to display when a player gets a reward from the lottery
    [Ixtarex.Aspects.FastAccess]
    public class LoseReward : UIMenu, IFastAccess
    {
        public Ixtarex.Engine.UI.Flash.Text.Textfield textTitle;
        public Ixtarex.Engine.UI.Flash.Text.Textfield textDesc;
        public TemplateBg bg;
        public Ixtarex.Engine.UI.Flash.Display.MovieClip groubIcon;
        public Ixtarex.Engine.UI.Flash.Display.MovieClip render;
        private GameObject characterObject = null;
        /// <summary>
        /// Set while StartAnimationLoop runs and cleared after the loop exits.
        /// </summary>
        private bool animationIsLooping = false;

        public Ixtarex.Engine.UI.Flash.Display.MovieClip ray;
        public UIButton btnConfirm;

        private List<System.Object> fadeObjects;

        protected override void OnAddedToStage(object sender, EventArgs e)
        {
            base.OnAddedToStage(sender, e);
            
            btnConfirm.TouchTap += BtnConfirm_TouchTap;

            Action showPanel = () => StartShowAnimation();
            // StartShowAnimation is called only from this Capture callback, so nothing animates
            // until the capture finishes.
            Services.ScreenTransitionManager.Capture(backgroundTexture.draw, showPanel);
        }

        private void StartShowAnimation()
        {
            this.visibility = true;

            // transitionRule is a shared field. The steps below are added to it, and the end
            // action processes it again when the sequence finishes.
            customAnim.Add(transitionRule = new ZoomView(0));
            Action end = null;
            end += () =>
            {
                AnimationRule.Process(ref transitionRule);
                InteractificationController.Instance.SetInteractifiable(this, true);
                StartAnimationLoop();
            };

            transitionRule.AddAll(new AlphaView(this.bg, 0, 1, 0.5f));
            transitionRule.Add(new ScaleView(new ScaleView.ScaleProcessInput
            {
                view = this.bg,
                interpolation = TweenInterpolation.BackOut,
                fromX = 0f, fromY = 0f,
                toX = 1f, toY = 1f,
                duration = 0.5f
            }));
            transitionRule.AddAll(new AlphaView(this.groubIcon, 0, 1, 0.5f));
            transitionRule.AddAll(new AlphaView(this.btnConfirm, 0, 1, 0.5f));
            // The button starts at the background's x and at bg.y minus half the background's
            // height minus 150, then moves to its base position. With bg.y 0 and bg.height 400 it
            // starts at y -350. It waits 0.25 s and moves for 0.25 s, so it lands as the 0.5 s
            // fades end.
            transitionRule.AddAll(new MoveView(new MoveView.MoveRestrictInput20
            {
                view = this.btnConfirm, interpolation = TweenInterpolation.BackOut,
                fromX = this.bg.x, fromY = this.bg.y - this.bg.height / 2 - 150f,
                toX = this.btnConfirm.baseX, toY = this.btnConfirm.baseY,
                duration = 0.25f, delayTime = 0.25f
            }));
            // Added last in the rule. end reprocesses the rule, turns on interaction and starts
            // the loop.
            transitionRule.Add(new ModelActionView(end));

            AnimationRule.Process(ref transitionRule);
            
        }

        private async void StartAnimationLoop()
        {
            // The condition is checked once per pass, so the loop stops within about a second of
            // the screen being hidden or disposed.
            while (this.visibility && !this.isDisposed)
            {
                this.animationIsLooping = true;
                var nextLoop = 400;

                // If characterObject is null or has no Animator, the pass skips the idle trigger.
                if (this.characterObject != null)
                {
                    var characterAnim = this.characterObject.GetComponent<Animator>();
                    if (characterAnim != null)
                    {
                        characterAnim.SetTrigger(CommonAnimations.IDLE);
                    }
                }
                // The rotation's second argument is 400 / 2500f = 0.16, while each pass waits 1000
                // ms.
                this.ray.rotate(360, nextLoop / 2500f);
                await TaskUtils.Delay(1000);
            }
            animationIsLooping = false;
        }

        

        private void BtnConfirm_TouchTap(object sender, TouchEventArgs touchEvent) {
            StartHideAnimation();
        }


        private void StartHideAnimation()
        {
            // There is no exit animation; closing only dispatches EventClosed.
            DispatchEvent(new UserInterface.Screens.EventClosed());
        }

        protected override void OnResize(System.Object sender, EventArgs e)
        {
            base.OnResize(sender, e);
            
        }

        protected override void OnRemovedFromStage(System.Object sender, EventArgs e)
        {
            base.OnRemovedFromStage(sender, e);

            // Removes listeners that may have already been added
            btnConfirm.TouchTap -= BtnConfirm_TouchTap;
        }

        void IFastAccess.SetFastValue(int token, int level, object value)
        {
        }
    }
}
