/*
 * Menu that shows a hammer button and a 3D hammer render at the end of a level. Show fades in the
 * two backgrounds and scales the button in, keeping the button disabled until that tween sequence
 * completes; with needToBuyHammer it first sets the button from the user's bomb count.
 * ActivateHammerUI and PassHammerCoordinates are called from elsewhere to reveal and place the
 * hammer. The hammer's animator events play sounds and, on FinalHide, reshow this menu and hide
 * the hammer. Tapping the button opens a special hammer offer popup or disables the hammer UI
 * through the game's helper singleton.
 */
namespace UserInterface.Screens
{
    using Ixtarex.Aspects;

    using Buttons;

    using Components;

    using Ixtarex.Engine;
    using Ixtarex.Engine.UI;
    using Ixtarex.Engine.UI.Animation;
    using Ixtarex.Engine.UI.Controls;
    using Ixtarex.Engine.UI.Flash.Display;
    using Ixtarex.Engine.UI.Flash.Events;
    using Ixtarex.Engine.UI.Flash.Text;

    using Game.LevelEnd;

    public class HammerHelper : UIMenu, IFastAccess
    {
        public MovieClip bgTop;
        public ButtonHammerActivated btnHammer;
        public MovieClip panel;
        public MovieClip render;
        public Textfield textDesc;

        /// <summary>
        /// Set by the constructor; the parameterless constructor leaves it false. It governs the
        /// bomb count display, the visibility rules, what a button tap does and which preload
        /// OnLevelEnding runs.
        /// </summary>
        private bool needToBuyHammer;

        /// <summary>
        /// Resolved in ChildrenInit from render's child named hammerMouthProxy. hammerAnimator
        /// stays null when that child is missing, and the listener methods check for that.
        /// </summary>
        private GameObject hammer;
        private EmbeddedAnimatorComponent hammerAnimator;

        public HammerHelper()
        {
        }

        public HammerHelper(bool needToBuyHammer)
        {
            this.needToBuyHammer = needToBuyHammer;
        }

        protected override void ChildrenInit()
        {
            // The null guards let ChildrenInit run again without repeating the lookups.
            if (hammer == null)
                render.GameObject.GetChildByName("hammerMouthProxy", out hammer);

            if (hammerAnimator == null && hammer != null)
                hammerAnimator = hammer.GetComponent<EmbeddedAnimatorComponent>() as EmbeddedAnimatorComponent;
        }

        protected override void AddFocusedListeners()
        {
            panel.TouchTap += Close;
            btnHammer.TouchTap += BtnHammer_TouchTap;

            if (hammerAnimator != null)
                hammerAnimator.AnimationEventTriggered += HammerAnimator_EventHandlers;

            // SetRedirections runs once the level-completed screen reports interactive content; it
            // is unsubscribed together with the other focused listeners.
            ManagerScreenLevelCompleted.Singleton.OnInteractableContentAppeared += SetRedirections;
        }

        protected override void RemoveFocusedListeners()
        {
            panel.TouchTap -= Close;
            btnHammer.TouchTap -= BtnHammer_TouchTap;

            if (hammerAnimator != null)
                hammerAnimator.AnimationEventTriggered -= HammerAnimator_EventHandlers;

            ManagerScreenLevelCompleted.Singleton.OnInteractableContentAppeared -= SetRedirections;
        }

        public override void OnAddedToStack(ViewsStackActionArgs<Menu> actionArgs)
        {
            base.OnAddedToStack(actionArgs);
        }

        public override void OnRemovedFromStack(ViewsStackActionArgs<Menu> actionArgs)
        {
            base.OnRemovedFromStack(actionArgs);
        }

        public override void Show()
        {
            base.Show();

            RenderUtils.UpdatePosition(Stage, render, toRestore: false, toForce: false);

            if (needToBuyHammer)
            {
                Game.Context.User user = Game.Services.Context.UserManager.CurrentUser;

                // Removing before adding keeps a single Close subscription, even if
                // AddFocusedListeners already attached one or Show runs again.
                panel.TouchTap -= Close;
                panel.TouchTap += Close;

                // With bombs, the button is shown with the count (for example, 3 bombs gives "3").
                // With none on a lost level, it is hidden with "0". With none on a won level, the
                // button keeps its current state.
                if (user.NumBombs > 0)
                {
                    btnHammer.Visibility = Visibility.Visible;
                    btnHammer.NumHammerText = string.Format(user.NumBombs == 1 ? "1" : user.NumBombs.ToString());
                   
                    PublisherManager.Instance.DispatchEvent(PublisherEventType.HammerActivated);
                }
                else if(!ManagerScreenLevelCompleted.Singleton.HasWon)
                {
                    btnHammer.Visibility = Visibility.Hidden;
                    btnHammer.NumHammerText = "0";

                    PublisherManager.Instance.DispatchEvent(PublisherEventType.HammerActivated, "not_available");
                }
            }

            // Both backgrounds start transparent so the tweens below fade them from 0 to 1.
            bg.Alpha = 0f;
            bgTop.Alpha = 0f;

            // Disabled during the intro so taps cannot land before it has scaled in; the
            // completion callback re-enables it.
            Button buttonToShow = btnHammer;
            buttonToShow.Enabled = false;
            
            Logger.SetConfig(Logger.PathConfig.ButtonAlarm).SetPath(Menu.Level.ToString()).SendScreenShowkEvent(buttonToShow, SendAt.Nothing);
            Logger.Instance.SendScreenShown(buttonToShow, SendAt.Nothing);

            Tweener tween = Timeline.CreateSequence();

            tween.Add(new FloatTween
            {
                TweenCallback = (progress) => bg.Alpha = progress,
                Value = bg.Alpha,
                TargetValue = 1f,
                Duration = .2f,
                Easing = Easing.CircularOut
            });

            tween.Add(new FloatTween
            {
                TweenCallback = (progress) => bgTop.Alpha = progress,
                Value = bgTop.Alpha,
                TargetValue = 1f,
                Duration = .2f,
                Easing = Easing.CircularOut
            });

            tween.Add(new FloatTween
            {
                TweenCallback = (progress) => RenderUtils.UpdateScaleRelative(btnHammer, progress),
                Value = 0,
                TargetValue = 1f,
                Duration = .2f,
                Easing = Easing.CircularOut
            }, "-=.15");

            tween.AddCompleted(() => buttonToShow.Enabled = true);

            tween.Start();
        }

        /// <summary>
        /// Mirrors Show in reverse: backgrounds fade from 1 to 0 and the button scales down, and
        /// base.Hide runs only after the whole sequence completes.
        /// </summary>
        public override void Hide()
        {
            bg.Alpha = 1f;
            bgTop.Alpha = 1f;

            Tweener tween = Timeline.CreateSequence();

            tween.Add(new FloatTween
            {
                TweenCallback = (progress) => bg.Alpha = progress,
                Value = bg.Alpha,
                TargetValue = 0f,
                Duration = .2f,
                Easing = Easing.CircularOut
            });

            tween.Add(new FloatTween
            {
                TweenCallback = (progress) => bgTop.Alpha = progress,
                Value = bgTop.Alpha,
                TargetValue = 0f,
                Duration = .2f,
                Easing = Easing.CircularOut
            });

            tween.Add(new FloatTween
            {
                TweenCallback = (progress) => RenderUtils.UpdateScaleRelative(btnHammer, progress),
                Value = btnHammer.ScaleX,
                TargetValue = 0f,
                Duration = .25f,
                Easing = Easing.CircularOut
            }, "-=.15");

            tween.AddCompleted(() => base.Hide());

            tween.Start();
        }

        private void HammerAnimator_EventHandlers(object sender, AnimatorEventArgs e)
        {
            switch(e.StringParameter)
            {
                case "FinalHide":
                    // On FinalHide, the finish sound is played with a callback, and once it
                    // reports back, the menu is shown again and the hammer hidden after a 0.05
                    // delay.
                    Audio.Instance.PlaySFXWithCallback(Audio.RTPCID_SFX_SPECIAL_ABILITY_FINISH, (eventCallbackInfo) =>
                    {
                        Timeline.Callback(() =>
                        {
                            Show();
                            ActivateHammerUI(false);
                        }, 0.05f);
                    }, true);
                    break;
                case "HammerIntro":
                    Timeline.Callback(() =>
                    {
                        Audio.Instance.PlaySFX(Audio.RTPCID_SFX_POWER_UP_ELEVATOR_CABLE);
                    }, 0.05f);
                    break;

                case "MCFXGolpeString":
                    Audio.Instance.PlaySFX(Audio.RTPCID_SFX_POWER_UP_ELEVATOR_SMASH);
                    break;

                default:
                    Console.Log("valor default");
                    break;
            }
            
        }

        public void ActivateHammerUI(bool activation)
        {
            if(activation)
            {
                // Requires the current level to be a VictimsRoomPackage, because the cast result
                // is used directly. An illegal hammer position hides the hammer itself.
                bool illegalPos = (LevelDesignManager.Instance.CurrentLevel as VictimsRoomPackage).IllegalHammerPosition;
                hammer.Visibility = illegalPos ? Visibility.Hidden : Visibility.Visible;

                bool hasWon = ManagerScreenLevelCompleted.Singleton.HasWon;
                // The button is hidden when a purchase is needed and the level is not won, or when
                // a purchase is needed and the position is illegal; otherwise it is visible.
                // Example: needToBuyHammer true, a won level and a legal position give Visible.
                // The description is hidden whenever a purchase is needed or the position is
                // illegal.
                btnHammer.Visibility = (needToBuyHammer && !hasWon) ? Visibility.Hidden : (illegalPos && needToBuyHammer) ? Visibility.Hidden : Visibility.Visible;
                textDesc.Visibility = needToBuyHammer ? Visibility.Hidden : (illegalPos ? Visibility.Hidden : Visibility.Visible);

                // The button is forced interactable only in the illegal-position purchase case,
                // where it has just been hidden.
                ButtonHammerActivated.ForceHammerInteractable = (illegalPos && needToBuyHammer);

                // Runs the video-icon check or the offer sprite preload right away, with no
                // level-end sequence.
                OnLevelEnding(null);
            }
            else
            {
                hammer.Visibility = Visibility.Hidden;
            }
        }

        /// <summary>
        /// Needs hammer and hammerAnimator already resolved by ChildrenInit. It repositions render,
        /// moves the hammer to (x, y) while keeping its Z, and sets Intro as the next animation.
        /// </summary>
        public void PassHammerCoordinates(float x, float y)
        {
            hammerAnimator.OnHammerAppeared();

            RenderUtils.UpdatePosition(Stage, render, toRestore: false, toForce: false);
            hammer.GameObject.Transform.Position = new Vector3(x, y, hammer.GameObject.Transform.Position.Z);
            hammerAnimator.OverrideNextAnimation("Intro");        
        }

        /// <summary>
        /// Once interactive content appears, tapping the panel no longer closes the menu; both the
        /// panel and the button redirect to the button.
        /// </summary>
        private void SetRedirections()
        {
            panel.TouchTap -= Close;

            btnHammer.SetRedirection(btnHammer);
            panel.SetRedirection(btnHammer);
        }

        /// <summary>
        /// Finishes the current level target, then calls base.Hide directly, which skips this
        /// class's fade-out tweens.
        /// </summary>
        private void Close()
        {
            ManagerTargetManager.Instance.FinishCurrentLevelTarget();
            base.Hide();
        }

        private void BtnHammer_TouchTap(object sender, TouchEventArgs touchEvent)
        {
            // When a purchase is needed, it opens the special offer popup loaded from its XML at
            // one ZIndex below this menu; otherwise it disables the hammer UI.
            if(IsAvailableButton(btnHammer))
            {
                if (needToBuyHammer)
                {
                    PopupSpecialOfferHammer specialOffer = new PopupSpecialOfferHammer();
                    specialOffer.LoadExternalXml(StructAssets.SpecialOfferHammerXML);

                    ScreenLayoutBaseHandler.Instance.OpenWindow(specialOffer, false, ZIndex - 1);
                }
                else
                    Game.Common.Utils.HammerHelper.Singleton.DisableHammerUI();
            }
        }

        private void OnLevelEnding(LevelEndSequence sequence)
        {
            if(needToBuyHammer)
            {
                // VideoLocked is cleared only while the current builder's entry id is read, then
                // restored. A non-null id shows the video icon on the button, and the cast expects
                // the builder to be a VideoAdBuilder.
                bool save = AdsManager.Instance.VideoLocked;

                AdsManager.Instance.VideoLocked = false;

                string bundleEntryID = (AdsManager.Instance.currentBuilder as VideoAdBuilder).AdEntryID;

                btnHammer.ShowVideoButtonIcon(bundleEntryID != null);

                AdsManager.Instance.VideoLocked = save;
                AdsManager.Instance.currentBuilder.IgnoreDisplayUI();
            }
            else
                OfferInAppPurchase.Instance.PreloadHammerOfferSprite();
        }

        public override InteractiveObject BackKeyHandler => null;
    }
}
