/*
 * Presents the current step of NarrativeController's active narrative: the speech bubble, the top
 * bar star's character avatar, camera framing, photo frames and a full-size cover. When the menu
 * is added to the stage, InitNarrative and then InitUI prepare the currency icon, the skip button
 * and which map POIs stay interactive, and each resize re-runs ApplyCurrentStep. Most taps advance
 * through ToNextNarrativeStep, which after a short cooldown saves progress and then jumps to
 * another step, ends the narrative or promotes the next one. Photo steps wire the frame's shutter
 * to TakePhotoAndShowPopup. Removal from the stage cleans up and re-evaluates POI interaction.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Threading.Tasks;
using Ixtarex.Aspects;
using Game.Components.CampaignMap.Locations;
using Game.Components.Notifications;
using Game.DataTables;
using Game.Narrative;
using Ixtarex.Collections;
using Ixtarex.Engine;
using Ixtarex.Engine.UI;
using Ixtarex.Engine.UI.Animation;
using Ixtarex.Engine.UI.Controls;
using Ixtarex.Engine.UI.Flash.Display;
using Ixtarex.Engine.UI.Flash.Geom;
using Ixtarex.Logs;
using UserInterface.Buttons;
using UserInterface.Components;
using UserInterface.MovieClips;
using EventArgs = System.EventArgs;
using Rectangle = Ixtarex.Engine.UI.Flash.Geom.Rectangle;
using Game.Components.CampaignMap;
using Ixtarex.Engine.Notifications;
using Ixtarex.Engine.UI.Flash.Events;

namespace UserInterface.Screens
{
    public partial class Narrative : UIMenu, IFastAccess
    {
        // - buttons -
        public UIButton btnClose;
        // - clips -
        public TopbarSlotStar topbarStar;
        /// <summary>
        /// The bubble's own frames select the arrow style (1 to 5, see ShowSpeechBubble), and its
        /// height2 child shows the continue or exclamation icon on frame 2 and hides it on frame 3.
        /// </summary>
        public NarrativeBubble speechBubble;

        public ButtonNarrativeSkip btnSkip;
        /// <summary>
        /// Set by ShowSpeechBubble only when the bubble is visible, which means the step has text,
        /// and cleared together with visibility in HideSpeechBubble.
        /// </summary>
        private bool shouldAnimateBubble;

        /// <summary>
        /// When set, InitUI and OnRemovedFromStage pass it to OnPoiChanged so only POIs allowed by
        /// the narrative mode stay interactive, ApplyCurrentStep adds its action icon, and removal
        /// from the stage re-enables the HUD buttons.
        /// </summary>
        private Poi poi;
        /// <summary>
        /// One-shot marker: a call to OnPoiChanged with this same POI only clears the marker and
        /// leaves every POI's interaction untouched.
        /// </summary>
        private Poi poiToFlash;

        // - animation -
        private Tween autoStepTween;
        /// <summary>
        /// Created on the first AddCover and reused afterwards; it is redrawn to the menu's size on
        /// every AddCover, so it still covers the menu after a resize.
        /// </summary>
        private Sprite cover;
        /// <summary>
        /// Character slot of the last "Question" step left through ToNextNarrativeStep. A later
        /// Question step without its own character re-activates this slot, and leaving a
        /// non-question step hides and clears the avatar slots and resets this to null.
        /// </summary>
        private CharacterSlot previousCharacterSlot;

        /// <summary>
        /// Member order matters: ShowSpeechBubble maps a member to a bubble frame by its position
        /// in a string array listing these same names, so left is frame 1 and none is frame 5.
        /// </summary>
        public enum BubbleArrowPosition
        {
           left, left_think, right, right_think, none
        }

        /// <summary>
        /// Read from NarrativeController on every access, so OnPoiChanged and BackKeyHandler always
        /// see the controller's current mode.
        /// </summary>
        private NarrativeMode narrativeMode
        {
            get { return NarrativeController.NarrativeMode; }
        }

        /// <summary>
        /// Looked up through MainAppBase on each use rather than cached.
        /// </summary>
        private Map map
        {
            get { return BaseState.MainAppBase.campaignMap; }
        }

        private CameraBrain cameraBrain
        {
            get { return BaseState.MainAppBase.campaignScene.cameraBrain; }
        }

        public override void OnFocusIn(ViewsStackActionArgs<Menu> actionArgs)
        {
            base.OnFocusIn(actionArgs);
        }

        /// <summary>
        /// InitNarrative runs before InitUI because InitUI's FTUE check has to be the last write to
        /// topbarStar.visible.
        /// </summary>
        protected override void OnAddedToStage(object sender, EventArgs e)
        {
            base.OnAddedToStage(sender, e);
            InitNarrative();
            InitUI();
        }

        private void InitNarrative()
        {
            NarrativeStep narrativeStep = NarrativeController.CurrentNarrative.CurrentNarrativeStep;

            IconStar introStepPaidIcon = narrativeStep.face1 ? topbarStar : topbarStar;

            // For the INTRO animation the icon is reset to its start state with its press and
            // click flags turned off; every other animation type just shows the top bar star.
            if (narrativeStep.CurrencyIconAnimation == NarrativeStep.CurrencyIconAnimationType.INTRO)
            {
                topbarStar.Visible = false;
                introStepPaidIcon.visible = true;
                introStepPaidIcon.Visible = true;
                introStepPaidIcon.Reset();
                introStepPaidIcon.goOnPressed = false;
                introStepPaidIcon.clickActive = false;
            }
            else
            {
                introStepPaidIcon.Visible = false;
                topbarStar.Visible = true;
                topbarStar.visible = true;
            }

            if (narrativeStep.MovieClipToShow != null)
            {
                // The Contains check keeps the clip from being centred and added a second time
                // when the step is set up again. Centring subtracts half the clip's size from half
                // the stage's size; for example, a 200-wide clip on a 1024-wide stage gets x = 512
                // - 100 = 412.
                if (!stage.Contains(narrativeStep.MovieClipToShow))
                {
                    narrativeStep.MovieClipToShow.x = stage.StageWidth / 2 - narrativeStep.MovieClipToShow.width / 2;
                    narrativeStep.MovieClipToShow.y = stage.StageHeight / 2 - narrativeStep.MovieClipToShow.height / 2;

                    stage.Add(narrativeStep.MovieClipToShow);
                }
            }

            // The buy animation runs only for SPEND steps that cost something. SpendAnimationOver
            // is its callback and reports the step as shown to NarrativeController, and the spend
            // sound plays alongside.
            if (narrativeStep.spendCurrency > 0 &&
                narrativeStep.CurrencyIconAnimation == NarrativeStep.CurrencyIconAnimationType.SPEND)
            {
                DisplayObject star = ExecuteAfterIxtarexLogo ? introStepPaidIcon : topbarStar;

                MovieClipUtils.PlayMCAndCallback(star, "buy", SpendAnimationOver);

                Sound.instance.Play(SoundConstants.CURRENCY_SPEND);
            }

            // Step data decides the skip button here, but ApplyCurrentStep later forces it visible
            // for INTRO_OUTRO stories.
            btnSkip.Visible = narrativeStep.showSkip;
        }

        private void InitUI()
        {
            // Hides the top bar star whenever the campaign scene wants its FTUE narrative stars
            // for this story type, overriding what InitNarrative set.
            topbarStar.visible = !BaseState.MainAppBase.campaignScene.ShouldShowFTUENarrativeStars(NarrativeController.StoryType);

            if (poi != null)
            {
                OnPoiChanged(poi);
            }
        }

        /// <summary>
        /// Chooses at most one POI to keep enabled, based on the narrative mode, then disables
        /// interaction and action icons on every other map POI. A null argument picks none, so
        /// every POI gets disabled unless the early return below applies.
        /// </summary>
        private void OnPoiChanged(Poi poi)
        {
            Poi poiToEnable = null;

            // The comparison is by reference, so a null argument while poiToFlash is also null
            // returns here as well, without touching any POI.
            if (poiToFlash == poi)
            {
                poiToFlash = null;
                return;
            }

            if (poi != null)
            {
                switch (narrativeMode)
                {
                    case NarrativeMode.INTRO:
                    case NarrativeMode.GENERIC:
                        // only flash the POI for this narrative
                        if (poi.NarrativeId == NarrativeController.CurrentNarrative.Id)
                        {
                            poiToEnable = poi;
                        }

                        break;
                    // The POI must lie in the current location and have a visibility of either 0
                    // or the location's objective slot. For example, with objectiveSlot 2 a POI of
                    // visibility 2 or 0 qualifies and one of visibility 3 does not. POIs of other
                    // narratives also lose their generic dollar icon, even the one enabled here.
                    case NarrativeMode.INTRO_OUTRO:
                        // show pois in the current location, but flash only the Poi for this narrative
                        if (poi.locationData.Equals(map.CurrentLocationData) &&
                            (poi.POIData.visibility == 0 || poi.POIData.visibility == map.CurrentLocationData.objectiveSlot))
                        {
                            poiToEnable = poi;
                        }

                        if (poi.NarrativeId != NarrativeController.CurrentNarrative.Id)
                        {
                            poi.DollarIcon.GenericIconVisible = false;
                        }

                        break;
                    case NarrativeMode.LONG_INTRO:
                    case NarrativeMode.LONG_INTRO_OUTRO:
                        // show and flash pois in the current location
                        if (poi.locationData.Equals(map.CurrentLocationData))
                        {
                            poiToEnable = poi;
                        }

                        break;
                    case NarrativeMode.ROULETTE:
                        // disable all pois by default
                        break;
                }
            }

            // The chosen POI is switched on only when it is currently disabled, so an already
            // enabled one is left as it is; every other POI gets DisableInteraction with the
            // controller's NarrativeActive flag.
            Array.ForEach(map.poiController.Pois, p =>
            {
                if (p != poiToEnable)
                {
                    p.DisableInteraction(NarrativeController.NarrativeActive);
                    p.actionIcon.CanShowIcon = false;
                }
                else if (p.Enabled == false)
                {
                    p.Enabled = true;
                    p.EnableInteraction();
                    p.actionIcon.CanShowIcon = true;
                }
            });
        }

        /// <summary>
        /// The auto-step tween and the cover are cleaned up first, then NarrativeController
        /// destroys the narrative, and only after that is POI interaction recomputed.
        /// </summary>
        protected override void OnRemovedFromStage(object sender, EventArgs e)
        {
            base.OnRemovedFromStage(sender, e);
            autoStepTween.Clean();
            RemoveCover();
            NarrativeController.DestroyNarrative();

            // When ExecuteAfterIxtarexLogo is set and every narrative has been played, null is
            // passed so no POI is chosen; otherwise the attached POI is re-evaluated through the
            // narrative mode.
            if (ExecuteAfterIxtarexLogo && NarrativeController.AllNarrativesPlayed)
            {
                OnPoiChanged(null);
            }
            else
            {
                OnPoiChanged(poi);
            }

            if (poi != null)
            {
                MapUtils.EnableAllHudButtons();
            }
        }

        private void OnPoofEffectPlaying()
        {
            NarratorAudioController.Instance.Play(SoundConstants.VO_POOF);
            Sound.instance.Play(SoundConstants.POOF_TRANSITION);
        }

        private void BtnSkip_TouchTap(object sender, TouchEventArgs touchEvent)
        {
            // Disabled at once so a second tap cannot trigger another advance. LONG_INTRO closes
            // the whole narrative; any other mode advances with skipToActionPrompt set, which
            // ignores pending voice-over and shortens the cooldown.
            btnSkip.Enabled = false;
            Log.Info($"Narrative skipped by tap on {BaseState.MainAppBase.screenGame.designController.onVisibleScreenText}");

            if (narrativeMode == NarrativeMode.LONG_INTRO)
            {
                HandleClose();
            }
            else
            {
                ToNextNarrativeStep(true);
            }
        }

        public override void OnRemovedFromStack(ViewsStackActionArgs<Menu> actionArgs)
        {
            base.OnRemovedFromStack(actionArgs);
            CloseComplete();
        }

        /// <summary>
        /// A resize re-runs the complete step setup, including voice playback and the checkpoint
        /// save, so anything sized from the menu, such as the cover, is rebuilt.
        /// </summary>
        protected override void OnResize(object sender, EventArgs e)
        {
            base.OnResize(sender, e);
            ApplyCurrentStep();
        }

        /// <summary>
        /// Lays out the current step. It logs and plays the step's voice, saves a checkpoint if
        /// flagged, fills the bubble, activates the character slot, sets top bar flags, frames the
        /// camera, shows the matching photo frame or POI icon, handles cinematics and finally
        /// applies the step's on-enter screen. It stops early when there is no step or a dispose is
        /// already scheduled.
        /// </summary>
        private void ApplyCurrentStep()
        {
            NarrativeStep narrativeStep = NarrativeController.CurrentNarrative.CurrentNarrativeStep;

            if (narrativeStep == null)
            {
                return;
            }

            bool isMobilePlatform = CompilationFlags.IsMobilePlatform();

            if (disposeScheduled)
            {
                return;
            }

            narrativeController.shouldHideNoDisplayButtonsInBase = true;

            narrativeController.MayShowSupercrypticButton();
            map.poiController.OnNarrativeChanged();

            // Play the proper VO
            Log.Info($"Narrative {NarrativeController.CurrentNarrative.Id} step {narrativeStep.Id}");

            // The three audio ids are logged only when at least one of them differs from "-1".
            if (narrativeStep.voice != "-1" || narrativeStep.introSound != "-1" || narrativeStep.outroSound != "-1")
            {
                Log.Info("VO", narrativeStep.voice);
                Log.Info("Intro SFX", narrativeStep.introSound);
                Log.Info("Outro SFX", narrativeStep.outroSound);
            }

            narrativeController.PlayStepVoice();

            if (narrativeStep.checkpoint)
            {
                narrativeController.SaveCheckpoint();
            }

            // Empty text hides the bubble, which keeps ShowSpeechBubble from flagging it for
            // animation. The cover is removed here and re-added only by the on-enter switch below.
            speechBubble.Visible = narrativeStep.text != "";
            RemoveCover();
            speechBubble.textDesc.text = narrativeStep.text;
            speechBubble.title.text = narrativeStep.title;
            // A step without a bubble image shows the "none" frame.
            speechBubble.NarrativeImage.gotoAndStop(narrativeStep.bubbleImage ?? "none");

            // The parse is case-sensitive and its return value is ignored, so a failed parse
            // leaves the enum default, left. For example, "right_think" selects right_think, while
            // "Right" or an empty value falls back to left.
            Enum.TryParse(narrativeStep.bubbleArrow, out BubbleArrowPosition bubbleArrowPosition);

            ShowSpeechBubble(narrativeStep, bubbleArrowPosition);

            // Reset casted Ray callback token
            map.lastCastedRayCallbackToken = -1;

            // A step with a character other than SPACE activates that character in its avatar
            // slot, fills in defaults for the slot and sets the PlayerSelection top bar flag. A
            // Question step without a character instead re-activates the slot kept from the
            // previous question.
            if (narrativeStep.characterslot.Character != CharacterApparel.SPACE)
            {
                CharacterAvatar.CharacterSlotState characterSlotAvatar = topbarStar.CharacterAvatar.SlotStates[narrativeStep.characterslot.SlotType.SlotParam];

                characterSlotAvatar.Activate(narrativeStep.characterslot);

                topbarStar.CharacterAvatar.ActiveSlots[narrativeStep.characterslot.SlotType.SlotParam] = true;
                topbarStar.CharacterAvatar.SetSlotState(narrativeStep.characterslot.Character, narrativeStep.characterslot.SlotType.SlotParam, characterSlotAvatar);
                topbarStar.CharacterAvatar.FillInDefaultIfNeeded(narrativeStep.characterslot.SlotType.SlotParam);

                NarrativeController.topbarIconVisibility.Set(NarrativeTopbarIconVisibility.Flag.PlayerSelection);
            }
            else if (narrativeStep.stepType == "Question" && previousCharacterSlot != null)
            {
                topbarStar.CharacterAvatar.ActiveSlots[previousCharacterSlot.SlotType.SlotParam] = true;
            }

            // On mobile platforms the close button keeps whatever visibility it already had.
            if (!isMobilePlatform)
            {
                btnClose.Visible = true;
            }

            // These flags take effect only once UpdateTopItems runs; ShowUnlockMode and
            // ShowPhotoMode later clear Currency again.
            NarrativeController.topbarIconVisibility.Set(NarrativeTopbarIconVisibility.Flag.Currency);
            NarrativeController.topbarIconVisibility.Set(NarrativeTopbarIconVisibility.Flag.CharacterSlots_Onboarding);
            NarrativeController.topbarIconVisibility.Set(NarrativeTopbarIconVisibility.Flag.NarrativeBg);
            UpdateTopItems();
            // A step asset with a NarrativeCamera jumps straight to that camera's final state;
            // otherwise the map centres on the HexUnit of the step's game object, which must
            // therefore carry that component.
            NarrativeCamera narrativeCamera = narrativeStep.asset.Get<NarrativeCamera>();

            if (narrativeCamera != null)
            {
                map.GameCameraController.ClearCopyParams();
                narrativeCamera.ApplyFinalCameraState();
            }
            else
            {
                map.CenterOnPosition(MapUtils.WorldPositionToMapPosition(narrativeStep.gameObject.GetComponent<HexUnit>().Position));
            }

            StopAutoStepTween();

            // Touch screenshots stay off during normal steps; TakePhotoAndShowPopup turns them on
            // for the shot.
            BaseState.MainAppBase.CanTakeTouchScreenshot = false;

            // Photo steps clear the avatar slots and show only the frame whose name equals
            // photoFrameLabel. The loop stops at that match, so frames after it keep their earlier
            // visibility: with frames A, B and C and label B, A is hidden, B is shown and C is
            // untouched.
            if (narrativeStep.hasPhoto)
            {
                topbarStar.CharacterAvatar.ClearActiveSlots();

                for (int i = 0; i < narrativeController.narrativePhotoFrames.Count; ++i)
                {
                    var photoFrame = narrativeController.narrativePhotoFrames[i];

                    photoFrame.Visible = photoFrame.frameName == narrativeStep.photoFrameLabel;

                    if (photoFrame.Visible)
                    {
                        // The shutter tap captures this step's camera and the matched frame for
                        // TakePhotoAndShowPopup.
                        photoFrame.shutterButton.SetOnTap((sender, args) => TakePhotoAndShowPopup(narrativeCamera, photoFrame));

                        break;
                    }
                }
            }
            else
            {
                // Non-photo steps hide every photo frame and, except in OUTRO stories, re-add the
                // attached POI's action icon to this menu.
                for (int i = 0; i < narrativeController.narrativePhotoFrames.Count; ++i)
                {
                    narrativeController.narrativePhotoFrames[i].Visible = false;
                }

                if (poi != null && narrativeController.storyType != StoryType.OUTRO)
                {
                    add(poi.actionIcon);
                }

                // INTRO_OUTRO stories always show the skip button here, overriding the step flag,
                // and add the POI's action icon again at step index 5.
                if (NarrativeController.CurrentNarrative.StoryType == StoryType.INTRO_OUTRO)
                {
                    btnSkip.Visible = true;

                    if (NarrativeController.CurrentNarrative.StepIndex == 5 && poi != null)
                    {
                        add(poi.actionIcon);
                    }
                }
            }

            // Runs before the on-enter switch so the cinematic check can hide the bubble and
            // avatar first; ShowUnlockScreen afterwards turns the sign-out confirmation back on
            // after the cinematic path switched it off.
            HandleCinematicTransition();

            // We want to lower the priority of the coins icon on the top bar to avoid clashing with the current locations stars
            BaseState.MainAppBase.campaignScene.boosterUserInterfaceController.ShouldLowerPriorityAfterNarrativeStep();

            // ShowUnlockScreen and ShowAnimantionScreen both lay the cover over the menu; any
            // value other than those two and None is only logged as an error.
            switch (narrativeStep.onStepEnter)
            {
                case NarrativeStep.OnStepEnter.None:
                {
                    break;
                }
                case NarrativeStep.OnStepEnter.ShowUnlockScreen:
                {
                    AddCover();
                    ShowUnlockMode();
                    // ShowUnlockMode sets this flag to false, so setting it to true after that
                    // call is what leaves it on.
                    ShouldShowSignOutConfirmation = true;
                    break;
                }
                case NarrativeStep.OnStepEnter.ShowAnimantionScreen:
                {
                    AddCover();
                    ShowAnimationMode();
                    break;
                }
                default:
                {
                    Log.Error($"onStepEnter {narrativeStep.onStepEnter.ToString()} not supoerted in Narrative!");
                    break;
                }
            }
        }

        /// <summary>
        /// Stops the auto-step tween before advancing, the same stop ApplyCurrentStep performs when
        /// a step is laid out.
        /// </summary>
        private void SwitchStep()
        {
            StopAutoStepTween();

            ToNextNarrativeStep();
        }

        /// <summary>
        /// Plays the step's transition only when its LastStepId equals the stepId of
        /// NarrativeController's current step. The transition is then set to null, so it plays once
        /// per step object.
        /// </summary>
        private void Transition()
        {
            NarrativeStep narrativeStepActive = NarrativeController.CurrentNarrative.CurrentNarrativeStep;

            if (narrativeStepActive == null || narrativeStepActive.transition == null || narrativeStepActive.transition.LastStepId != NarrativeController.CurrentNarrativeStep.stepId)
            {
                return;
            }

            new Game.Components.Transition.Transition
            {
                Id = narrativeStepActive.transition.TransitionId,
                Type = narrativeStepActive.transition.Type,
                Time = narrativeStepActive.transition.Time,
                LocationId = narrativeStepActive.transition.Location
            }.Play();

            narrativeStepActive.transition = null;
        }

        private void BtnClose_TouchTap(object sender, TouchEventArgs touchEvent)
        {
            Log.Info($"Narrative closed by clicking on {BaseState.MainAppBase.screenGame.designController.onVisibleScreenText}");
            Close();
        }

        /// <summary>
        /// Taps on a disabled button still advance the narrative, and they are logged as a skip.
        /// </summary>
        private void TapDisabledButton(object sender, TouchEventArgs touchEvent)
        {
            Log.Info($"Narrative skipped by clicking on {BaseState.MainAppBase.screenGame.designController.onVisibleScreenText}");
            ToNextNarrativeStep();
        }

        /// <summary>
        /// Redraws the cover at the menu's current width and height each time, so calling it after
        /// a resize gives a correctly sized overlay.
        /// </summary>
        private void AddCover()
        {
            if (cover == null)
                cover = new Sprite();

            cover.Clear();
            cover.Graphics.BeginFill(0x33000000);
            cover.Graphics.DrawRect(0, 0, width, height);
            cover.Graphics.EndFill();
            add(cover);
        }

        /// <summary>
        /// Removes the cover only when it is currently a child of this menu.
        /// </summary>
        private void RemoveCover()
        {
            if (contains(cover))
                remove(cover);
        }


        /// <summary>
        /// Maps the arrow position to the bubble's 1-based frame as the name's index in the array
        /// plus one; for example, right sits at index 2 and selects frame 3.
        /// </summary>
        public void ShowSpeechBubble(NarrativeStep narrativeStep, BubbleArrowPosition bubbleArrowPosition)
        {
            int value = new string[] { "left", "left_think", "right", "right_think", "none" }.IndexOf(x => x == bubbleArrowPosition.ToString());

            speechBubble.gotoAndStop(value + 1);

            // EXCLAMATION POINT FOR SPEECH BUBBLES
            if (narrativeStep.ExclamationPointSpeech)
            {
                // An exclamation step uses height2 frame 2, the same frame ShowContinueIcon shows.
                speechBubble.height2.gotoAndStop(2);
            }

            // Animation is flagged only for a visible bubble; ApplyCurrentStep has already hidden
            // the bubble for steps without text.
            if (speechBubble.Visible)
            {
                shouldAnimateBubble = true;
            }
        }

        private void HideSpeechBubble()
        {
            speechBubble.Visible = shouldAnimateBubble = false;
        }

        public void ShowContinueIcon()
        {
            speechBubble.height2.gotoAndStop(2);
        }

        public void HideContinueIcon()
        {
            speechBubble.height2.gotoAndStop(3);
        }

        /// <summary>
        /// Forwards to the frame 2 or frame 3 state of height2.
        /// </summary>
        public void SetContinueIconVisible(bool visible)
        {
            if (visible)
            {
                ShowContinueIcon();
            }
            else
            {
                HideContinueIcon();
            }
        }

        /// <summary>
        /// Takes the narrative photo. The camera pans to the first point of interest, the shutter
        /// sounds after 1000 ms, the view zooms for 500 ms, and then the 3D scene is rendered into
        /// frame-sized targets. The frame and bubble are hidden, POIs are restored, and the image
        /// is redirected and saved. The UI and camera are then restored and a PhotoConfirmation
        /// opens; a POI-triggered narrative then shows a POI_UNLOCKED notification, and any other
        /// narrative redirects to the photo wall. Being async void, it is not awaited by the
        /// shutter tap.
        /// </summary>
        private async void TakePhotoAndShowPopup(NarrativeCamera narrativeCamera, NarrativePhotoFrame photoFrame)
        {
            var photoBounds = photoFrame.container_rect;
            NarrativeStep narrativeStep = NarrativeController.CurrentNarrative.CurrentNarrativeStep;
            // One second, used for the pan, the wait before cleanup and the final camera reset;
            // cinematicTime of 0.5 becomes the 500 ms zoom wait.
            float locationAnimationTime = 1;
            float cinematicTime = 0.5f;
            // The map camera stays disabled from here until the picture has been saved and the UI
            // restored.
            map.disableCamera = true;
            BaseState.MainAppBase.CanTakeTouchScreenshot = true;
            MainApp.instance.campaignScene.enabled = true;
            narrativeCamera.SetCharacterAnimationsPaused(false);
            // Captured before the pan so the POI positions can be restored from it once the shot
            // is done.
            var locationLookPositions = MainApp.instance.campaignMap.ActiveLocation.GetCameraLookAt();

            // pan towards destination over locationAnimationTime
            map.CenterOnPosition(map.GameCameraController.ClampScreenCenterPosition(narrativeCamera.pointsOfInterest[0]), false, locationAnimationTime, TweenEquation.easeOutExpo);

            await Task.Delay(1000);
            Sound.instance.Play(Sound.SHUTTER_AUDIO);
            //camera zooms in on narrative over cinematicTime
            narrativeCamera.SetTargetFOV(1.2f);
            await Task.Delay((cinematicTime * 1000).ToInt());

            // create the render target and copy it to resize
            var camera2D = new PointCamera(0, new Vector2(0, 0), Camera.ScreenWidth, Camera.ScreenHeight);
            // The first target matches the frame's container rectangle, starts fully transparent
            // and holds the 3D scene. Its computed result is then drawn into a same-sized RGBA32
            // target with bilinear filtering, clamp wrapping and no mipmaps.
            var normalRenderTarget = new RenderTarget(new Vector2(photoBounds.width, photoBounds.height));
            normalRenderTarget.Touchable = false;
            normalRenderTarget.CachedTouchable = false;
            normalRenderTarget.VisibleCamera = camera2D;
            normalRenderTarget.TouchCamera = camera2D;
            normalRenderTarget.Graphics.Clear();
            normalRenderTarget.Graphics.BeginFill(0, 0);
            normalRenderTarget.Graphics.DrawRect(0, 0, photoBounds.width, photoBounds.height);
            normalRenderTarget.Graphics.EndFill();
            normalRenderTarget.Graphics.AddChild(BaseState.MainAppBase.campaignMap.Scene3D);
            var renderTarget = normalRenderTarget.CalculateFinalRenderTarget() as RenderTarget;
            var renderTextureRect = new Rectangle(0, 0, renderTarget.Width, renderTarget.Height);
            var renderTexturePosition = new Rectangle(renderTextureRect.x, renderTextureRect.y, renderTextureRect.width, renderTextureRect.height);
            var finalCopyRenderTarget = new RenderTarget((int)renderTextureRect.width, (int)renderTextureRect.height, TextureFormat.RGBA32, MipmapMode.None, Texture.WrapMode.Clamp,
                FilterMode.Bilinear, true);
            finalCopyRenderTarget.CachedTouchable = false;
            finalCopyRenderTarget.VisibleCamera = camera2D;
            finalCopyRenderTarget.TouchCamera = camera2D;
            finalCopyRenderTarget.DrawDisplayObject(renderTarget, renderTextureRect);
            finalCopyRenderTarget.Cached = ImageManager.IsPNGCacheEnabled;
            var copyRenderTarget = finalCopyRenderTarget.CalculateFinalRenderTarget() as RenderTarget;
            // Only the intermediate setup target is disposed here; renderTarget and
            // copyRenderTarget stay alive until the image has been saved and redirected.
            normalRenderTarget.Dispose();
            photoFrame.Visible = false;

            //hide stars and frame
            add(cover);
            remove(this.speechBubble);
            // Targets switch to grayscale while the cover sits over the scene after the shot.
            narrativeCamera.SetAllTargetsGrayscale(true);

            // wait for anim to finish
            await Task.Delay((locationAnimationTime * 1000).ToInt());

            // Restores the POI positions recorded before the pan, when the location provided any.
            if (locationLookPositions.poiRegionMiddlePositions != null)
            {
                map.LocationStateController.SetPois(locationLookPositions.poiRegionMiddlePositions);
            }

            //Cleanup
            if (narrativeStep.asset != null)
            {
                StartCoroutine(narrativeStep.asset.Get<NarrativeCamera>().Cleanup05());
            }
            else
            {
                StartCoroutine(narrativeCamera.Cleanup05());
            }

            // photoFrame.photoPath is a format string whose {0} receives the lowercased apparel
            // name plus ".png"; for example, an apparel value Scout gives "scout.png".
            string photoPath = ImageManager.GetPNGFilePath(string.Format(photoFrame.photoPath, string.Concat(topbarStar.CharacterAvatar.CharacterApparel.ToString().ToLower(), ".png")));

            // Copy with Hitbox as TouchPoint but without TouchHandler as prooduced static non interactive image
            // that was blocking pois interaction and giving frame .PNG as output
            narrativeStep.RedirectionRenderTarget = new RenderTarget((copyRenderTarget.Width / 2.25f).ToInt(), (copyRenderTarget.Height / 2.25f).ToInt());
            narrativeStep.RedirectionRenderTarget.CachedTouchable = false;
            narrativeStep.RedirectionRenderTarget.VisibleCamera = camera2D;
            narrativeStep.RedirectionRenderTarget.TouchCamera = camera2D;
            narrativeStep.RedirectionRenderTarget.OptimizationHint = RenderTarget.RenderTargetHint.STORE_TEXTURE;
            Graphics g = narrativeStep.RedirectionRenderTarget.Graphics;
            g.Clear();
            //Scale of 1/Scale generaterd by the previous .DrawDisplayObject call
            g.Scale(0.444f, 0.444f);
            // A half-transparent white rectangle the size of the copy is drawn beneath the copy.
            g.BeginFill(0xffffff, 0.5f);
            g.DrawRect(0, 0, copyRenderTarget.Width, copyRenderTarget.Height);
            g.EndFill();
            g.AddChild(copyRenderTarget);
            narrativeStep.RedirectionRenderTarget.Cached = ImageManager.IsPNGCacheEnabled;
            narrativeStep.RedirectionRenderTarget.Render(true);
            RedirectionManager.Instance.RedirectImageToGame(narrativeStep.RedirectionRenderTarget, photoPath);
            // The same pair of narrative Id and StepIndex + 1 is used for the photo data and for
            // the saved file path, so both must change together.
            ImageManager.UpdatePhotoData(NarrativeController.CurrentNarrative.Id, NarrativeController.CurrentNarrative.StepIndex + 1);

            var photoAbsolutePath = ImageManager.GetPhotoAbsolutePath(NarrativeController.CurrentNarrative.Id, NarrativeController.CurrentNarrative.StepIndex + 1, false);
            // The photo is written from copyRenderTarget, with the absolute path split into a
            // directory and a file name.
            ImagesPersistence.Instance.SaveImageFromRenderTarget(copyRenderTarget, Path.GetDirectoryName(photoAbsolutePath), Path.GetFileName(photoAbsolutePath));

            //Cleanup memory
            RedirectionManager.Instance.RedirectImageToGame(copyRenderTarget, Path.GetFileNameWithoutExtension(photoPath));
            // The copy is redirected under the file name without its extension before it is
            // cleared and disposed, and the rendered scene target is disposed after it.
            copyRenderTarget.Clear();
            copyRenderTarget.Dispose();
            renderTarget.Dispose();

            //Ui cleanup for showing again after picture confirmation
            remove(cover);
            add(this.speechBubble);
            cover.Graphics.Clear();

            map.disableCamera = false;
            // The camera is re-enabled before the reset, which takes locationAnimationTime as its
            // time.
            map.ResetCameraToDefault(locationAnimationTime);

            var dialog = new PhotoConfirmation();
            MainApp.instance.viewsManager.Open(dialog);

            var narrativeId = NarrativeController.CurrentNarrative.Id;
            var locationData = map.CurrentLocationData;
            // if the narrative is triggered by a poi, redirect to shoot list
            // (not all focus_camera narratives are triggered by pois!!!)
            var poi = Array.Find(map.poiController.Pois, p => p.NarrativeId != null && p.NarrativeId == narrativeId);
            var notificationController = BaseState.MainAppBase.campaignScene.notificationController;
            if (poi != null)
            {
                // Photo wall data is keyed on the part of the location name before the first
                // underscore; for example, "harbor_night" looks up "harbor".
                var locationName = locationData.name.Split('_')[0];
                var photoWallData = NarrativeController.allPhotoWallData[locationName];

                // Dismissing the notification closes the confirmation dialog and requests a shoot
                // only when the photo wall has no big photo for this narrative yet.
                var onPoiDismissed = new Action(() =>
                {
                    dialog.Close();
                    var bigPhoto = photoWallData.GetPhoto(narrativeId);
                    if (bigPhoto == null)
                    {
                        Camera.RequestShootPhoto(narrativeId);
                    }
                });
                // Acting on the notification hands the POI to OnPoiUnlocked, and the POI's texture
                // is passed along with it.
                var notification = new Notification(NotificationType.POI_UNLOCKED, narrativeId,
                    () => notificationController.OnPoiUnlocked(poi), onPoiDismissed, poi.poiData.texture);
                NotificationController.Show(notification);
            }
            else
            {
                // Without a POI, the default givePhotoRewards of false gives RedirectToPhotoWall a
                // 0.9 second wait.
                RedirectToPhotoWall(narrativeId);
            }

            // The PHOTO_TAKEN daily reward action is reported on both paths.
            DailyRewardsController.HandleDailyRewards(Event.PlayerAction.PHOTO_TAKEN);
        }

        /// <summary>
        /// Hands waitTime (1.4 s with photo rewards, otherwise 0.9 s) to TICK_EVERY together with a
        /// callback that either asks for STORY notification permissions or requests the photo
        /// shoot, never both. The permission path is taken only for "ftue_6" and "ftue_7" when that
        /// narrative is a story trigger and STORY notifications are enabled.
        /// </summary>
        private void RedirectToPhotoWall(string narrativeId, bool givePhotoRewards = false)
        {
            float waitTime = givePhotoRewards ? 1.4f : 0.9f;

            MainApp.instance.TICK_EVERY(waitTime, () =>
            {
                var notificationController = BaseState.MainAppBase.campaignScene.notificationController;

                Log.Info(narrativeId, notificationController.IsNotificationEnabled(GroupFlag.STORY).ToString());

                if ((narrativeId == "ftue_6" || narrativeId == "ftue_7") &&
                    notificationController.IsStoryTrigger(narrativeId) &&
                    notificationController.IsNotificationEnabled(GroupFlag.STORY))
                {
                    Log.Info("need to ask for permisions for STORY notificaitons");

                    NotificationGroup[] categoriesToShowSwitch =
                    {
                        BaseState.MainAppBase.campaignScene.notificationController.GetGroup(GroupFlag.STORY)
                    };

                    NotificationController.HandleSystemNotificationPermissions(1, categoriesToShowSwitch);
                }
                else
                {
                    Log.Info("No need to ask for permisions. Going to shoot Photo.");
                    Camera.RequestShootPhoto(narrativeId);
                }
            });
        }

        /// <summary>
        /// For cinematic steps, this switches off the sign-out confirmation and hides the bubble
        /// and any non-SPACE character's slot. It starts the camera's Cinematic coroutine only when
        /// the step has no on-enter screen, which requires the step asset to hold a
        /// NarrativeCamera.
        /// </summary>
        private void HandleCinematicTransition()
        {
            NarrativeStep narrativeStep = NarrativeController.CurrentNarrative.CurrentNarrativeStep;

            if (narrativeStep.stepType == NarrativeStep.StepTypeCinematic)
            {
                ShouldShowSignOutConfirmation = false;

                if (narrativeStep.characterslot.Character != CharacterApparel.SPACE)
                {
                    topbarStar.CharacterAvatar.ActiveSlots[narrativeStep.characterslot.SlotType.SlotParam] = false;
                    topbarStar.CharacterAvatar.HideActiveSlots();
                    topbarStar.CharacterAvatar.ClearActiveSlots();
                }

                speechBubble.Visible = false;

                if (narrativeStep.onStepEnter == NarrativeStep.OnStepEnter.None)
                {
                    StartCoroutine(narrativeStep.asset.Get<NarrativeCamera>().Cinematic());
                }
            }
        }

        /// <summary>
        /// Removes the Currency flag that ApplyCurrentStep set and re-applies the top items;
        /// ApplyCurrentStep turns the sign-out confirmation back on after this returns.
        /// </summary>
        private void ShowUnlockMode()
        {
            ShouldShowSignOutConfirmation = false;
            NarrativeController.topbarIconVisibility.Clear(NarrativeTopbarIconVisibility.Flag.Currency);
            UpdateTopItems();
            btnClose.Visible = true;
        }

        /// <summary>
        /// Routes every stage tap to NarrativeTap, then hides the step's character slot, the bubble
        /// and the close button.
        /// </summary>
        private void ShowAnimationMode()
        {
            stage.TouchHandler += NarrativeTap;
            topbarStar.CharacterAvatar.ActiveSlots[NarrativeController.CurrentNarrative.CurrentNarrativeStep.characterslot.SlotType.SlotParam] = false;
            topbarStar.CharacterAvatar.HideActiveSlots();
            topbarStar.CharacterAvatar.ClearActiveSlots();
            speechBubble.Visible = btnClose.visible = false;
        }

        /// <summary>
        /// Makes the same top bar change as ShowUnlockMode without touching the sign-out
        /// confirmation; ToNextNarrativeStep calls it for steps flagged
        /// photoModeBeforeWaitingForInput.
        /// </summary>
        public void ShowPhotoMode()
        {
            NarrativeController.topbarIconVisibility.Clear(NarrativeTopbarIconVisibility.Flag.Currency);
            btnClose.Visible = true;
            UpdateTopItems();
        }

        /// <summary>
        /// With straightCloseEnabled set, a tap closes the narrative instead of advancing it.
        /// </summary>
        private void NarrativeTap(object sender, TouchEventArgs touchEvent)
        {
            if (straightCloseEnabled)
            {
                Close();
                return;
            }

            AnalyticsHelper.SendNGGAnalyticsDataNotPerforming("next: narrativeTappedNEXTa");
            ToNextNarrativeStep();
        }

        /// <summary>
        /// Performs the same advance as NarrativeTap, tagged with a different analytics label.
        /// </summary>
        private void NarrativeTapBefore()
        {
            AnalyticsHelper.SendNGGAnalyticsDataNotPerforming("next: narrativeTappedNEXTb");
            ToNextNarrativeStep();
        }

        /// <summary>
        /// Both animation callbacks ignore their argument and report the step as shown.
        /// </summary>
        private void StarAnimationOver(object s = null)
        {
            NarrativeController.StepShownCallback();
        }

        private void SpendAnimationOver(object s = null)
        {
            NarrativeController.StepShownCallback();
        }

        /// <summary>
        /// Advances past the current step after a cooldown. The shown flag works as a latch: it
        /// must be true to proceed and is set to false at once, so taps during the cooldown return
        /// early.
        /// </summary>
        private void ToNextNarrativeStep(bool skipToActionPrompt = false)
        {
            if (NarrativeController.CurrentNarrative.shown == false)
            {
                return;
            }

            NarrativeStep narrativeStep = NarrativeController.CurrentNarrative.CurrentNarrativeStep;
            bool waitingForVO = !skipToActionPrompt && narrativeStep.WaitingForVO(NarrativeAudioController.Stage.CloseAudio);
            // The cooldown is 0.7 s while close voice-over is pending and 0.3 s otherwise, and any
            // black-fade step waits 2.0 s. A skip tap never waits for voice-over, so a plain step
            // skipped by tap waits 0.3 s.
            float waitTime = waitingForVO ? 0.7f :  0.3f;
            if (narrativeStep.doBlackfade)
            {
                waitTime = 2.0f;
            }
            btnSkip.Enabled = false;
            NarrativeController.CurrentNarrative.shown = false;

            //Cooldown to avoid speedrunners skipping narrative steps
            MainApp.instance.TICK_IN(waitTime, () =>
            {
                // A step that shows an action prompt stops here when StartActionStep reports
                // success, and nothing else in this callback runs.
                if (narrativeStep.showActionPromptAfterStep == true && NarrativeController.StartActionStep())
                {
                    return;
                }

                NarrativeStep.SkipAudioAndMusic(NarrativeAudioController.Stage.CloseAudio | NarrativeAudioController.Stage.OpenAudio);
                NarrativeController.RunPostStepEvents();

                // save application progress after end of each narrative step if the bool memory is true
                bool isNarrativeSkipable = narrativeStep.narrativeClick != NarrativeStep.NarrativeClick.None ||
                                           narrativeStep.stepType != NarrativeStep.StepTypeCinematic;

                // isNarrativeSkipable is false only for a cinematic step with NarrativeClick.None.
                // Memory steps always save locally, but the cloud save and the clearing of the
                // memory flag happen only outside OUTRO stories, so in OUTRO stories the flag
                // stays set.
                if (narrativeStep.narrativeData.memory && isNarrativeSkipable)
                {
                    BaseApplication.instance.Save();

                    if (NarrativeController.busyWithAStoryType != StoryType.OUTRO)
                    {
                        try
                        {
                            // The save runs as a fire-and-forget async local function, so this
                            // callback does not wait for the cloud save to finish.
                            async void SaveTask()
                            {
                                await APIController.SaveCloudData();
                            }

                            SaveTask();
                        }
                        catch (Exception e)
                        {
                            Debug.LogError("cloud data error");
                            Debug.LogError(e.Message);
                            Debug.LogError(e.StackTrace);
                        }

                        narrativeStep.narrativeData.memory = false;
                    }
                }

                if (narrativeStep.photoModeBeforeWaitingForInput)
                {
                    AddCover();
                    ShowPhotoMode();
                }

                // A nonzero nextStepId jumps elsewhere: the queued polaroid is cleared, photo
                // shooting is stopped, this menu is closed, and a new NarrativeStepController
                // plays that step.
                if (narrativeStep.nextStepId != 0)
                {
                    NarrativeController.queuedPolaroid = string.Empty;
                    narrativeController.StopShootingPhoto();
                    narrativeController.isAnotherStep = true;
                    HandleClose();
                    var nextNarrativeStepController = new NarrativeStepController(narrativeController);
                    nextNarrativeStepController.PlayStep(narrativeStep.nextStepId);
                    return;
                }

                // outroSound is parsed as a number; a positive id stops the music and plays the
                // outro, while "-1" does not.
                if (narrativeStep.outroSound.ToInt() > 0)
                {
                    Sound.instance.StopMusic();
                    NarratorAudioController.Instance.Play(narrativeStep.outroSound);
                }

                //if this is the last step start closing process
                if (NarrativeController.CurrentNarrative.HasNextStep() == false)
                {
                    EndNarrative();
                    return;
                }
                else
                {
                    // A Question step's slot is remembered for the next step; leaving any other
                    // step clears a remembered slot from the avatar.
                    if (narrativeStep.stepType == "Question")
                    {
                        previousCharacterSlot = narrativeStep.characterslot;
                    }
                    else if (previousCharacterSlot != null)
                    {
                        topbarStar.CharacterAvatar.ActiveSlots[previousCharacterSlot.SlotType.SlotParam] = false;
                        topbarStar.CharacterAvatar.HideActiveSlots();
                        topbarStar.CharacterAvatar.ClearActiveSlots();
                        previousCharacterSlot = null;
                    }
                }

                //queue the next steps
                bool closeAllMenus = narrativeStep.prohibitInput == NarrativeStep.StepProhibitInput.UntilNextNarrativeStep;
                // Resolves the next step's tutorial UI element name before that step is promoted;
                // this point is reached only when HasNextStep returned true.
                var polaroidNarrativeTutorialData = NarrativeController.CurrentNarrative.NextNarrativeStep.polaroid_narrative_tutorial_data;
                if (polaroidNarrativeTutorialData != null)
                {
                    polaroidNarrativeTutorialData.UiElementName = NarrativeController.GetUiElementName(polaroidNarrativeTutorialData.UiElementId);
                }

                // Blocking input until the next step disables all HUD buttons. Otherwise, a step
                // that blocks exit closes the tutorial menu with popup visibility handling
                // suppressed for that call, then starts closing the location popup.
                if (closeAllMenus)
                {
                    MapUtils.DisableAllHudButtons();
                }
                else if (narrativeStep.prohibitExit == NarrativeStep.StepProhibitExit.UntilNextNarrativeStep && BaseState.MainAppBase.tutorialPopup != null)
                {
                    var tutorialPop = BaseState.MainAppBase.tutorialPopup;
                    tutorialPop.shouldHandlePopupVisibility = false;
                    tutorialPop.CloseCurrentTutorialMenu();
                    tutorialPop.shouldHandlePopupVisibility = true;
                    StartCoroutine(MapUtils.CloseLocationPopup());
                }

                // After PromoteNextStep, CurrentNarrativeStep is already the new step, so its id
                // is the one reported to analytics.
                NarrativeController.PromoteNextStep();
                AnalyticsHelper.SendNGGAnalyticsDataNotPerforming("popt: narrativeShowed - " + NarrativeController.CurrentNarrative.CurrentNarrativeStep.stepId);

                BaseState.MainAppBase.FollowTutorialInfo_Last = null;

                CloseComplete();
            });
        }

        private void Close()
        {
            HandleClose();
        }

        /// <summary>
        /// Skips the current step's close audio when there is a step, reports -1 to analytics when
        /// there is none, then finishes the close.
        /// </summary>
        private void HandleClose()
        {
            ShouldShowSignOutConfirmation = false;
            NarrativeStep narrativeStep = NarrativeController.CurrentNarrative.CurrentNarrativeStep;

            if (narrativeStep != null)
            {
                narrativeStep.SkipCurrentStep(NarrativeAudioController.Stage.CloseAudio);
            }

            AnalyticsHelper.SendNGGAnalyticsDataNotPerforming("popt: narrativeClosed - " + (narrativeStep != null ? narrativeStep.stepId : -1));
            CloseComplete();
        }

        public override InteractiveObject BackKeyHandler
        {
            get
            {
                // The back key maps to the close button except in ROULETTE mode or while the skip
                // button is visible.
                if (narrativeMode != NarrativeMode.ROULETTE && btnSkip.visible == false)
                {
                    return btnClose;
                }

                return null;
            }
        }

        /// <summary>
        /// No token has its own case, so every value goes to FastSetFallback.
        /// </summary>
        void IFastAccess.SetFastValue(int token, int level, object value)
        {
            switch (this.FastGetTokenKey(token, level))
            {
                default:
                {
                    this.FastSetFallback(token, level, value);
                    break;
                }
            }
        }

        private static Dictionary<FastTokenKey, int> __FastAccessMap;
    }
}
