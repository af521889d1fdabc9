/*
 * Rating prompt opened over a GetCharacter screen, which it keeps so that screen can be restored
 * on close. Yes opens the rate-us tracker externally and animates to the next menu; No slides the
 * panel away to the contact-us menu; Contact Us checks reachability, then navigates to the
 * feedback screen and closes; Close plays a sound and closes. Both animation methods block touches
 * while their tweens run, build each tween from an EaseLib QuartIn or QuartOut curve, and await
 * TaskCompletionSources that the tweens' Completed callbacks resolve. Close restores the character
 * screen's panel and advertisement around closing this one.
 */
using Game;
using Game.Components;
using Game.DataTables;
using Ixtarex.Aspects;
using Ixtarex.Engine;
using Ixtarex.Engine.UI.Animation;
using Ixtarex.Engine.UI.Flash.Display;
using Ixtarex.Engine.UI.Flash.Text;
using Ixtarex.Logs;
using System;
using System.Threading.Tasks;
using UserInterface.Buttons;
using UserInterface.Components;

namespace UserInterface.Screens
{
    public class RateGame : UIMenu
    {
        #region Components
        public TemplateBg bg;
        public Textfield textTitle;
        public Textfield textDesc;
        public MovieClip render;
        public MovieClip star1;
        public MovieClip star2;
        public MovieClip star3;
        public MovieClip star4;
        public MovieClip star5;
        public UIButton btnYes;
        public UIButton btnNo;
        public UIButton btnContactUs;
        public UIButton btnClose;
        #endregion Components

        #region Inits and Destructors
        GameObject charAnim;

        /// <summary>
        /// The screen this prompt returns to; Close repositions its panel, shows its advertisement
        /// and then drops the reference.
        /// </summary>
        GetCharacter characterScreen;

        internal RateGame(GetCharacter characterLayout, CharacterData characterData)
        {
            characterScreen = characterLayout;
        }
        /// <summary>
        /// Button styles and texts are set before the handlers are attached, and layout runs last.
        /// </summary>
        protected override void OnAddedToStage(object sender, EventArgs e)
        {
            base.OnAddedToStage(sender, e);

            UIButton.SetStyle(btnYes, UIButton.UIButtonStyle.GreenWood);
            UIButton.SetStyle(btnNo, UIButton.UIButtonStyle.Blue03);
            UIButton.SetStyle(btnContactUs, UIButton.UIButtonStyle.Blue01);
            UIButton.SetStyle(btnClose, UIButton.UIButtonStyle.Close);

            bg.Init(textTitle);

            btnYes.SetContent(TextDatabase.RateGame_Yes);
            btnNo.SetContent(TextDatabase.RateGame_No);
            btnContactUs.SetContent(TextDatabase.RateGame_ContactUs);

            btnYes.TouchTap += BtnYes_TouchTap;
            btnNo.TouchTap += BtnNo_TouchTap;
            btnContactUs.TouchTap += BtnContactUs_TouchTap;
            btnClose.TouchTap += BtnClose_TouchTap;
            ScreenAlignment();
        }

        protected override void OnRemovedFromStage(object sender, EventArgs e)
        {
            // The same four handlers attached on add are removed after base teardown.
            base.OnRemovedFromStage(sender, e);
            btnYes.TouchTap -= BtnYes_TouchTap;
            btnNo.TouchTap -= BtnNo_TouchTap;
            btnContactUs.TouchTap -= BtnContactUs_TouchTap;
            btnClose.TouchTap -= BtnClose_TouchTap;
        }
        #endregion 

        #region Event Handlers

        private void BtnNo_TouchTap(object sender, TouchEventArgs touchEvent)
        {
            // No leads to the contact-us animation rather than closing the prompt.
            AudioManager.Instance.Play(76);
            ShowContactUsMenu();
        }

        private void BtnContactUs_TouchTap(object sender, TouchEventArgs touchEvent)
        {
            AudioManager.Instance.Play(76);
            // Navigation and close run only when the reachability check passes; no onFail is
            // given, so an unreachable network does nothing here.
            HandleNoInternet(() =>
            {
                Game.NavigateToCaptainPlanetFeedbackScreen();
                Close();
            });
            
        }

        private void BtnClose_TouchTap(object sender, TouchEventArgs touchEvent)
        {
            AudioManager.Instance.Play(508);
            Close();
        }

        private void BtnYes_TouchTap(object sender, TouchEventArgs touchEvent)
        {
            AudioManager.Instance.Play(76);
            // Opens the rate-us tracker externally, then animates to the next menu.
            WebBrowser.Instance.ExternalRedirect(UserPersistent.TRACKER_RATE_US);
            ShowMenu();
        }


        /// <summary>
        /// The check and both callbacks run on the caller's thread.
        /// It fails only when not in local offline mode and the network is unreachable.
        /// Otherwise onSuccess runs, and exceptions from the callbacks are logged.
        /// </summary>
        async void HandleNoInternet(Action onSuccess = null, Action onFail = null)
        {
            try
            {
                if (!UserDataManager.IsLocalOffline && 
                    (Application.internetReachability == NetworkReachability.NotReachable))
                {
                    onFail?.Invoke();
                    return;
                }

                onSuccess?.Invoke();
                await Task.CompletedTask;
            }
            catch (Exception exc)
            {
                Log.Error(exc.ToString());
            }
        }

        #endregion

        #region Methods

        private void ScreenAlignment()
        {
            // Stars form a row at y = 142 starting at the stage center; each sits at the previous
            // star's X plus its width, so star1 at 640 with width 60 puts star2 at 700 and star5
            // at 880.
            star1.SetLocalPosition((Stage.StageWidth / scaleX) / 2, 142);
            star2.SetLocalPosition(star1.X + star1.Width, 142);
            star3.SetLocalPosition(star2.X + star2.Width, 142);
            star4.SetLocalPosition(star3.X + star3.Width, 142);
            star5.SetLocalPosition(star4.X + star4.Width, 142);

            // render is centered horizontally; vertically it is half the stage height minus half
            // its own height plus 75, e.g. a 720 stage at scale 1 and a 300-high render give 360 −
            // 150 + 75 = 285.
            render.SetLocalPosition((Stage.StageWidth / scaleX) / 2,
                (((Stage.StageHeight / scaleY) / 2) - render.Height / 2) + 75);
        }

        void Close()
        {
            // Order matters: the character screen's panel is repositioned before this screen
            // closes, its advertisement is shown afterwards, and the references are cleared last.
            // Any exception is logged at Info level and skips the remaining steps.
            try
            {
                charAnim.Enabled = false;
                UpdateShowInfo();
                characterScreen.SetCharacterPanelPosition(characterScreen.disclaimerModeOn);
                Game.CloseSelectedScreen(true, true);
                characterScreen.ShowAdvertisement();
                charAnim = null;
                characterScreen = null;
            }
            catch (Exception exception)
            {
                Log.Info(exception.ToString());
            }
        }

        

        /// <summary>
        /// Two-phase animation under touch blocking: the panel and close button are hidden first,
        /// then shown again, and Appear runs only after both show tweens finish.
        /// </summary>
        async void ShowMenu()
        {
            try
            {
                Game.touchBlocking.Begin();

                // bgPanel is looked up by name in groupHolders on each call.
                var bgPanel = groupHolders.getChildByName<MovieClip>("bgPanel");

                Func<Task> onShowCompleted1 = async () =>
                {
                    try
                    {
                        // The show target is half the stage height in local units.
                        var offsetY = (Stage.StageHeight / scaleY) / 2;

                        var bgPanelTween = EaseLib.ActionScript.QuartOut(0.25f, bgPanel.Y, offsetY);
                        var bgButtonTween = EaseLib.ActionScript.QuartOut(0.25f, btnClose.Y, 82.5);

                        var bgPanelTweenProps = new TweenProperties
                        {
                            Time = bgPanelTween.ActionScript.time,
                            DeValue = bgPanelTween.ActionScript.deValue,
                            Delay = 0.0f
                        };

                        var bgPanelTweenSequence = new TweenSequence(bgPanelTweenProps);
                        bgPanelTweenSequence.MoveTo(bgPanel, offsetY);

                        var bgPanelCompletedSource = new TaskCompletionSource<bool>();

                        var bgPanelTweenTween = new Tween(new DisplayObject[] { bgPanel }, bgPanelTweenSequence.Get());
                        
                        // Each Completed callback resolves its own source and disposes its own
                        // tween.
                        bgPanelTweenTween.Completed(() =>
                        {
                            bgPanelCompletedSource.TrySetResult(true);
                            bgPanelTweenTween.Dispose();
                        });

                        bgPanelTweenTween.Start();

                        // The close button's show tween starts 0.15 s after the panel's.
                        var bgButtonTweenProps = new TweenProperties
                        {
                            Time = bgButtonTween.ActionScript.time,
                            DeValue = bgButtonTween.ActionScript.deValue,
                            Delay = 0.15f
                        };

                        var bgButtonTweenSequence = new TweenSequence(bgButtonTweenProps);
                        bgButtonTweenSequence.MoveTo(btnClose, 82.5);

                        var bgButtonCompletedSource = new TaskCompletionSource<bool>();
                        var bgButtonTweenTween = new Tween(new DisplayObject[] { btnClose }, bgButtonTweenSequence.Get());
                        
                        bgButtonTweenTween.Completed(() =>
                        {
                            bgButtonCompletedSource.TrySetResult(true);
                            bgButtonTweenTween.Dispose();
                        });

                        bgButtonTweenTween.Start();

                        // Touch blocking ends and Appear runs only once both show tweens have
                        // completed.
                        await Task.WhenAll(bgPanelCompletedSource.Task, bgButtonCompletedSource.Task);
                        Game.touchBlocking.End();
                        Appear();
                    }
                    catch (Exception exc)
                    {
                        Log.Error(exc.ToString());
                    }
                };

                var offset = (Stage.StageHeight / scaleY) / 2;

                // The hide target is half the stage height divided by 0.46, e.g. a 720 stage at
                // scale 1 gives 360 / 0.46 ≈ 782.6, past the bottom edge.
                var bgPanelHideTween = EaseLib.ActionScript.QuartIn(0.25f, bgPanel.Y, offset/0.46f);
                var bgbuttonHideTween = EaseLib.ActionScript.QuartIn(0.25f, btnClose.Y, -82.5);

                var bgPanelHideTweenProps = new TweenProperties
                {
                    Time = bgPanelHideTween.ActionScript.time,
                    DeValue = bgPanelHideTween.ActionScript.deValue,
                    Delay = 0.15f
                };

                var bgPanelHideTweenSequence = new TweenSequence(bgPanelHideTweenProps);
                bgPanelHideTweenSequence.MoveTo(bgPanel, offset/0.46f);

                var bgPanelHideCompletedSource = new TaskCompletionSource<bool>();
                var bgPanelHideTweenTween = new Tween(new DisplayObject[] { bgPanel }, bgPanelHideTweenSequence.Get());
                
                bgPanelHideTweenTween.Completed(() =>
                {
                    bgPanelHideCompletedSource.TrySetResult(true);
                    bgPanelHideTweenTween.Dispose();
                });

                // The close button hides with no delay, while the panel waits 0.15 s.
                var bgbuttonHideTweenProps = new TweenProperties
                {
                    Time = bgbuttonHideTween.ActionScript.time,
                    DeValue = bgbuttonHideTween.ActionScript.deValue,
                    Delay = 0.0f
                };

                var bgbuttonHideTweenSequence = new TweenSequence(bgbuttonHideTweenProps);
                bgbuttonHideTweenSequence.MoveTo(btnClose, -80);

                var bgbuttonHideCompletedSource = new TaskCompletionSource<bool>();
                var bgbuttonHideTweenTween = new Tween(new DisplayObject[] { btnClose }, bgbuttonHideTweenSequence.Get());
                
                bgbuttonHideTweenTween.Completed(() =>
                {
                    bgbuttonHideCompletedSource.TrySetResult(true);
                    bgbuttonHideTweenTween.Dispose();
                });

                // Both hide tweens start together, and the show phase begins only after both have
                // completed.
                bgPanelHideTweenTween.Start();
                bgbuttonHideTweenTween.Start();
                
                await Task.WhenAll(bgPanelHideCompletedSource.Task, bgbuttonHideCompletedSource.Task);

                await onShowCompleted1();
                
            }
            catch (Exception exc)
            {
                Log.Error(exc.ToString());
            }
        }

        async void ShowContactUsMenu()
        {
            try
            {
                Game.touchBlocking.Begin();

                var bgPanel = groupHolders.getChildByName<MovieClip>("bgPanel");

                // Single-tween variant: the panel moves down to 85 plus half the stage height,
                // e.g. 445 for a 720 stage at scale 1; after that, touch blocking ends and the
                // contact-us content appears.
                var offset = 85 + ((Stage.StageHeight / scaleY) / 2);

                var bgPanelHideTween = EaseLib.ActionScript.QuartIn(0.25f, bgPanel.Y, offset);

                var bgPanelHideTweenProps = new TweenProperties
                {
                    Time = bgPanelHideTween.ActionScript.time,
                    DeValue = bgPanelHideTween.ActionScript.deValue,
                    Delay = 0.15f
                };

                var bgPanelHideTweenSequence = new TweenSequence(bgPanelHideTweenProps);
                bgPanelHideTweenSequence.MoveTo(bgPanel, offset);

                var bgPanelHideCompletedSource = new TaskCompletionSource<bool>();
                var bgPanelHideTweenTween = new Tween(new DisplayObject[] { bgPanel }, bgPanelHideTweenSequence.Get());
                
                bgPanelHideTweenTween.Completed(() =>
                {
                    bgPanelHideCompletedSource.TrySetResult(true);
                    bgPanelHideTweenTween.Dispose();
                });

                bgPanelHideTweenTween.Start();

                await bgPanelHideCompletedSource.Task;

                Game.touchBlocking.End();
                AppearContactUs();
                
            }
            catch (Exception exc)
            {
                Log.Error(exc.ToString());
            }
        }
        #endregion
    }
}
