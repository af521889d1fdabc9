/*
 * Runs the options menu screen. Adding it to the stage syncs the audio toggle with the sound
 * manager and hooks each present button's tap to its handler, and removing it unhooks the same
 * handlers and cancels the polling loop. ShowMainMenu slides the buttons up 190 units, staggered
 * one after another, and then polls once a second until the screen is gone. StartHideAnimation
 * sets a flag and builds tweens that move the buttons back down, with a callback that replays
 * ShowMainMenu. Most tap handlers call ProcessSubMenuClick, then StartHideAnimation, then open a
 * page through NavigatorController, and pass ShowSubMenuCallback when the menu should come back
 * once that page closes. The connect buttons take their text, layout and tooltip data from login
 * state that is queried asynchronously from ConnectionManager, SNSManager and AccountsHelper.
 */
using Ixtarex.CaptainPlanet;
using Ixtarex.Engine.UI.Animation;
using Ixtarex.Engine.UI.Controls;
using Ixtarex.Engine.UI.Flash;
using Ixtarex.Engine.UI.Flash.Display;
using Ixtarex.Engine.UI.Flash.Text;
using Ixtarex.Engine.UI.Layout;
using Ixtarex.Logs;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Ixtarex.Engine;
using UserInterface.Buttons;
using static Ixtarex.CaptainPlanet.SocialManager;
using UserInterface.Components;
using UserInterface.MovieClips;
using UserInterface.Screens;
using System.Threading;
using Ixtarex.Collections;
using Ixtarex.Util;
using UserInterface.MainMenuCommands;
using System.Diagnostics;
using Ixtarex.Aspects;
using Game.Components;
using Ixtarex.Engine.UI.Flash.Events;
using Ixtarex.Social;
using Ixtarex.GoBackend721;

namespace UserInterface.Screens
{
    [ApplyFastAccess]
    public partial class Options : UIMenu
    {
        /// <summary>
        /// Background. OnResize stretches it to cover the 960 by 640 reference area at the screen's
        /// scale, and UpdateConnectButtonState looks it up by name to measure the gap on the right.
        /// </summary>
        public TemplateBg bg;
        /// <summary>
        /// Title. HideTitle slides it 200 down and ShowTitle slides it 200 up, and each swaps its
        /// text partway through the tween.
        /// </summary>
        public Textfield textTitle;
        /// <summary>
        /// SetPlayerDatas fills it with the shortened, guest-prefixed profile name plus a trailing
        /// space.
        /// </summary>
        public Textfield textPlayerID;
        public Textfield textVersionNumber;
        /// <summary>
        /// ShowMainMenu re-adds the sound and music buttons as children and repositions them on
        /// consoles and on iOS, Android and UWP; ProcessSubMenuClick toggles their visibility only
        /// when both are present.
        /// </summary>
        public ButtonSound btnSound;
        public ButtonMusic btnMusic;
        /// <summary>
        /// BackKeyHandler looks this button up by name and runs its tap handler, and
        /// StartHideAnimation tweens it together with the others.
        /// </summary>
        public UIButton btnClose;
        /// <summary>
        /// UpdateConnectButtonState and UpdateConnectButtonLabel set this button's text, size,
        /// horizontal layout, position, and the tooltip data held in MixData.
        /// </summary>
        public UIButton btnConnect;
        /// <summary>
        /// Tapping it starts a Google login. UpdateConnectButtonRedState shows it only when a
        /// Google token exists and there is no backend login, and copies its x and layout from
        /// btnConnect.
        /// </summary>
        public UIButton btnConnectRed;
        /// <summary>
        /// RefreshButtonLabel writes either the save text or the signed-in account's name into this
        /// button's label.
        /// </summary>
        public UIButton btnSaveProgress;
        public UIButton btnProfile;
        public UIButton btnProfileNew;
        public UIButton btnParentInfo;
        public UIButton btnCustomerCare;
        public UIButton btnContacts;
        public UIButton btnTermsOfUse;
        public UIButton btnPrivacyPolicy;
        public UIButton btnCookiesPolicy;
        public UIButton btnNotificationOptions;
        public UIButton btnMoreInfo;
        public UIButton btnMoreGames;
        public UIButton btnManageMyChoices;
        public UIButton btnLogout;
        public UIButton btnLanguage;
        /// <summary>
        /// This button is scaled up from zero rather than slid in, and ShowMainMenu pushes it to x
        /// 150 or more before every show.
        /// </summary>
        public UIButton btnInfo;
        public UIButton btnFAQ;
        public UIButton btnDataCollection;
        public UIButton btnDLC;
        /// <summary>
        /// Like btnInfo, this button pops in by scaling from 0 to 1 instead of sliding in.
        /// </summary>
        public UIButton btnCredits;

        private ContainerControl containerControl;
        private bool isFacebookPopUpShown;
        /// <summary>
        /// ConnectWithFacebook sets it from the hub login result and OnNewAccountLinked sets it to
        /// true; StartNewLogin reports its value to the caller.
        /// </summary>
        private bool IsNewAccountLinked;
        private HandleAccountConflictCommand handleAccountConflictCommand;
        /// <summary>
        /// OnAddedToStage syncs this toggle with the sound manager only when it is non-null.
        /// </summary>
        private readonly InfoAudio audio;
        
        /// <summary>
        /// Answers the back key. It acts only while the menu is on stage, the close button is found
        /// and staged, touch input is not frozen and no virtual keyboard is active; in that case it
        /// runs the close handler and returns the button, otherwise it returns null.
        /// </summary>
        public override InteractiveObject BackKeyHandler
        {
            get
            {
                if (this.stage != null)
                {
                    UIButton btnClose = (UIButton)getChildByName("btnClose");
                    if (btnClose != null && btnClose.stage != null && ApplicationManager.Instance.multipleTouchTool.FreezeState == FreezeState.NONE && !VirtualKeyboardController.Instance.VirtualKeyboardIsActive)
                    {
                        // The close handler runs inside the getter, so each read of this property
                        // under those conditions starts the hide animation again.
                        BtnClose_TouchTap(null, null);
                        return btnClose;
                    }
                }
                return null;
            }
        }

        /// <summary>
        /// Runs each time the screen is staged. It pairs with OnRemovedFromStage, which removes the
        /// same handler pairs, so a screen that is added again gets each handler hooked only once.
        /// </summary>
        protected override void OnAddedToStage(object sender, EventArgs e)
        {
            base.OnAddedToStage(sender, e);

            if(audio != null)
            {
                // The sound manager's flag is copied in before the button is redrawn, so the
                // toggle reflects changes made elsewhere while the menu was away.
                audio.On = GameApplication.Instance.World.Root.FindComponent<SoundManager>().IsAudioEnabled;
                audio.UpdateSoundButton();
            }

            // btnLogout, btnClose, btnSound and btnMusic are not in this list, so no tap handler
            // is hooked to them here; absent buttons are skipped rather than dereferenced.
            foreach (var (button, tap) in ButtonTaps())
            {
                if (button != null)
                    button.TouchTap += tap;
            }
        }

        /// <summary>
        /// The menu's buttons with the handler their tap goes to (absent buttons are skipped).
        /// </summary>
        private (UIButton, TouchEventHandler)[] ButtonTaps()
        {
            // A new array is built on every call. Unhooking still works because delegates to the
            // same instance method compare equal, so the -= in OnRemovedFromStage matches the +=
            // in OnAddedToStage.
            return new (UIButton, TouchEventHandler)[]
            {
                (btnConnect, BtnConnect_TouchTap), (btnConnectRed, BtnConnectRed_TouchTap),
                (btnSaveProgress, BtnSaveProgress_TouchTap), (btnProfile, BtnProfile_TouchTap),
                (btnProfileNew, BtnProfileNew_TouchTap), (btnParentInfo, BtnParentInfo_TouchTap),
                (btnCustomerCare, BtnCustomerCare_TouchTap), (btnContacts, BtnContacts_TouchTap),
                (btnTermsOfUse, BtnTermsOfUse_TouchTap), (btnPrivacyPolicy, BtnPrivacyPolicy_TouchTap),
                (btnCookiesPolicy, BtnCookiesPolicy_TouchTap), (btnNotificationOptions, BtnNotificationOptions_TouchTap),
                (btnMoreInfo, BtnMoreInfo_TouchTap), (btnMoreGames, BtnMoreGames_TouchTap),
                (btnManageMyChoices, BtnManageMyChoices_TouchTap), (btnLanguage, BtnLanguage_TouchTap),
                (btnInfo, BtnInfo_TouchTap), (btnFAQ, BtnFAQ_TouchTap),
                (btnDataCollection, BtnDataCollection_TouchTap), (btnDLC, BtnDLC_TouchTap),
                (btnCredits, BtnCredits_TouchTap),
            };
        }

        /// <summary>
        /// Enables audio in the world's sound manager, then stops any music and sounds playing
        /// through AudioSystemManager, in that order.
        /// </summary>
        private void TurnAudioOn()
        {
            SoundManager _SoundManager = GameApplication.Instance.World.Root.FindComponent<SoundManager>();
            _SoundManager.IsAudioEnabled = true;
            AudioSystemManager.Instance.StopMusic();
            AudioSystemManager.Instance.StopSounds();
        }

        /// <summary>
        /// Token of the running ShowMainMenu poll loop. The loop itself or OnRemovedFromStage
        /// cancels it and sets the field back to null, so null means no loop is tracked.
        /// </summary>
        private CancellationTokenSource cancellationTokenSource;

        /// <summary>
        /// Tween times here are written in milliseconds; this turns them into the seconds tweens
        /// take.
        /// </summary>
        private readonly float ToSec = 0.001f;

        /// <summary>
        /// Set by StartHideAnimation while the buttons slide out.
        /// </summary>
        private bool StartHideAnimationFlag;

        /// <summary>
        /// The information button passes its special title on the first visit only.
        /// </summary>
        private bool analyticsButtonFirstVisit = true;

        /// <summary>
        /// Whether the terms are asked before the profile, contacts and information pages, and
        /// whether they were accepted (asked again on every focus).
        /// </summary>
        private bool allowToShowTerms;
        private bool acceptedTerms;

        /// <summary>
        /// The area the screens are laid out in: the layout's reference size (960 wide on the
        /// wide layout).
        /// </summary>
        private Ixtarex.Engine.UI.Flash.Geom.Rectangle currentLayout
        {
            // A new rectangle is built from the strategy's reference size on each read. Its x is
            // always 0, so comparisons with currentLayout.x test against the left edge.
            get { return new Ixtarex.Engine.UI.Flash.Geom.Rectangle(0, 0, LayoutManager.Strategy.ReferenceSize.x, LayoutManager.Strategy.ReferenceSize.y); }
        }

        /// <summary>
        /// The screen is still on stage and shown; the menu's polling loop ends once it is not.
        /// </summary>
        private bool worksAndVisible
        {
            get { return this.stage != null && this.visible; }
        }

        /// <summary>
        /// A sub-page is opened from the menu: the menu stops being the active one, its title
        /// drops away when animateTitle, and the sound and music buttons show only when
        /// showSoundButtons.
        /// </summary>
        private void ProcessSubMenuClick(bool animateTitle = true, bool showSoundButtons = true)
        {
            // Cleared first so that SnsLoginHandler and SnsLogoutHandler stop refreshing the
            // connect button while a sub-page is open; ShowMainMenu sets it again.
            IsMainMenuActive = false;
            if (animateTitle)
            {
                HideTitle();
            }
            // Both buttons are required before either is touched, so a layout with only one of
            // them keeps its current visibility.
            if (btnSound != null && btnMusic != null)
            {
                btnSound.visible = showSoundButtons;
                btnMusic.visible = showSoundButtons;
            }
        }

        /// <summary>
        /// Opens the terms popup of the menu key and answers whether the player accepted them,
        /// both through the task and to answered when given.
        /// </summary>
        private Task<bool> ShowTermsForWP(string termsMenu, Action<bool> answered = null)
        {
            // The task completes on the first answer. TrySetResult ignores any later answer
            // instead of throwing, so a popup that fires twice is harmless here.
            var answer = new TaskCompletionSource<bool>();
            // The menu pushed under termsMenu must be a GobbleTermsOfUsePopup, or the cast throws
            // InvalidCastException.
            var termsPopup = (GobbleTermsOfUsePopup)MenuStack.Instance.Push(termsMenu);
            // answered runs before the task completes, so a callback-style caller sees the answer
            // before any awaiting code resumes.
            termsPopup.onYes = () => { answered?.Invoke(true); answer.TrySetResult(true); };
            termsPopup.onNo = () => { answered?.Invoke(false); answer.TrySetResult(false); };
            return answer.Task;
        }

        /// <summary>
        /// Links the account through the Facebook connection and reports whether a new account got
        /// linked.
        /// </summary>
        private void StartNewLogin(Action<bool> accountLinked)
        {
            // accountLinked receives IsNewAccountLinked as it stands once ConnectWithFacebook
            // returns; on the UWP terms route that method sets the flag later, inside the popup's
            // callback.
            ConnectWithFacebook();
            accountLinked(IsNewAccountLinked);
        }

        /// <summary>
        /// True from the start of ShowMainMenu until a sub-page opens or the screen leaves the
        /// stage. The login and logout handlers refresh the connect button only while it holds.
        /// </summary>
        public bool IsMainMenuActive
        {
            get; private set;
        }

        /// <summary>
        /// Passed to tweens both raw and multiplied by ToSec: for example, 350 times 0.001 gives
        /// 0.35 for the staggered pass and for the info and credits scale-ins.
        /// </summary>
        const float AnimInTime = 350f;
        /// <summary>
        /// Stagger step of the final pass in ShowMainMenu. The button at index i starts at (1 + i)
        /// * 50, so the first starts at 50 and the fourth at 200.
        /// </summary>
        const float DelayInTime = 50f;

        /// <summary>
        /// async void, so callers neither wait for it nor see its exceptions, and it returns only
        /// after its poll loop ends. It refreshes the connect buttons unless a hide has begun,
        /// queues show and slide tweens for each present button, lays out the sound and music
        /// buttons per platform, adds a staggered pass, runs the sequence, then polls.
        /// </summary>
        async void ShowMainMenu(bool animateTitle = false)
        {
            // Builds a new list on each call and drops absent buttons. Its order sets the stagger
            // order of the final pass, from btnManageMyChoices first to btnConnectRed last.
            DisplayObject[] getObjects()
            {
                List<DisplayObject> all = new List<DisplayObject>  {
                        this.btnManageMyChoices,
                        this.btnProfile,
                        this.btnProfileNew,
                        this.btnDataCollection,
                        this.btnContacts,
                        this.btnMoreInfo,
                        this.btnTermsOfUse,
                        this.btnPrivacyPolicy,
                        this.btnCustomerCare,
                        this.btnParentInfo,
                        this.btnMoreGames,
                        this.btnCookiesPolicy,
                        this.btnFAQ,
                        this.btnLanguage,
                        this.btnDLC,
                        this.btnSaveProgress,
                        this.btnInfo,
                        this.btnCredits,
                        this.btnLogout,
                        this.btnClose,
                        this.btnNotificationOptions,
                        this.btnConnect,
                        this.btnConnectRed,
                    };

                return all.Where(o => o != null).ToArray();
            }

            IsMainMenuActive = true;
            if (animateTitle)
            {
                ShowTitle();
            }
            // These locals shadow the fields for the null checks and tweens below; they hold the
            // same references the fields had at this point.
            var btnManageMyChoices = this.btnManageMyChoices;
            var btnProfile = this.btnProfile;
            var btnProfileNew = this.btnProfileNew;
            var btnDataCollection = this.btnDataCollection;
            var btnContacts = this.btnContacts;
            var btnMoreInfo = this.btnMoreInfo;
            var btnTermsOfUse = this.btnTermsOfUse;
            var btnPrivacyPolicy = this.btnPrivacyPolicy;
            var btnCustomerCare = this.btnCustomerCare;
            var btnParentInfo = this.btnParentInfo;
            var btnMoreGames = this.btnMoreGames;
            var btnCookiesPolicy = this.btnCookiesPolicy;
            var btnFAQ = this.btnFAQ;
            var btnLanguage = this.btnLanguage;
            var btnDLC = this.btnDLC;
            var btnSaveProgress = this.btnSaveProgress;
            var btnInfo = this.btnInfo;
            var btnCredits = this.btnCredits;
            var btnLogout = this.btnLogout;
            var btnClose = this.btnClose;
            var btnNotificationOptions = this.btnNotificationOptions;
            var btnConnect = this.btnConnect;
            var btnConnectRed = this.btnConnectRed;



            // While the hide flag is set, the connect buttons keep their current text, layout and
            // tooltip data.
            if (!StartHideAnimationFlag)
            {
                // Both calls are async void and are not awaited, so their text and layout may
                // change after the tweens below have been queued.
                UpdateConnectButtonState();
                UpdateConnectButtonRedState();
            }


            TweenSequence sequence = new TweenSequence();

            if (btnManageMyChoices != null)
            {
                // Unlike the other slides, this one names no easing and has no visibility tween
                // before it.
                sequence.Add(new Tween(btnManageMyChoices, AnimInTime, new TweenProperties().Set("y", btnManageMyChoices.y - 190).PropertyToTween("y")));
            }
            else
            {
                // Without the choices button, the profile and parent info buttons are pinned to x
                // 150; both must then be present.
                this.btnProfile.x = 150;
                this.btnParentInfo.x = 150;
            }

            // btnInfo is read without a null check here and below, so it must exist. It is kept at
            // x 150 or more, so an x of 120 becomes 150.
            if (btnInfo.x < 150)
            {
                btnInfo.x = 150;
            }

            if (btnProfile != null)
            {
                // Each present button first gets an instant tween to visible at offset 0, then a
                // move to 190 above its current y; for example, y 500 targets 310.
                sequence.Add(new Tween(btnProfile, 0, new TweenProperties().Set("visible", true).PropertyToTween("visible")), 0);
                sequence.Add(new Tween(btnProfile, AnimInTime, new TweenProperties().Set("y", btnProfile.y - 190).PropertyToTween("y", "ease-out-sin")));
            }

            if (btnProfileNew != null)
            {
                sequence.Add(new Tween(btnProfileNew, 0, new TweenProperties().Set("visible", true).PropertyToTween("visible")), 0);
                sequence.Add(new Tween(btnProfileNew, AnimInTime, new TweenProperties().Set("y", btnProfileNew.y - 190).PropertyToTween("y", "ease-out-sin")));
            }

            if (btnDataCollection != null)
            {
                sequence.Add(new Tween(btnDataCollection, 0, new TweenProperties().Set("visible", true).PropertyToTween("visible")), 0);
                sequence.Add(new Tween(btnDataCollection, AnimInTime, new TweenProperties().Set("y", btnDataCollection.y - 190).PropertyToTween("y", "ease-out-sin")));
            }

            if (btnContacts != null)
            {
                sequence.Add(new Tween(btnContacts, 0, new TweenProperties().Set("visible", true).PropertyToTween("visible")), 0);
                sequence.Add(new Tween(btnContacts, AnimInTime, new TweenProperties().Set("y", btnContacts.y - 190).PropertyToTween("y", "ease-out-sin")));
            }

            if (btnMoreInfo != null)
            {
                sequence.Add(new Tween(btnMoreInfo, 0, new TweenProperties().Set("visible", true).PropertyToTween("visible")), 0);
                sequence.Add(new Tween(btnMoreInfo, AnimInTime, new TweenProperties().Set("y", btnMoreInfo.y - 190).PropertyToTween("y", "ease-out-sin")));
            }

            if (btnTermsOfUse != null)
            {
                sequence.Add(new Tween(btnTermsOfUse, 0, new TweenProperties().Set("visible", true).PropertyToTween("visible")), 0);
                sequence.Add(new Tween(btnTermsOfUse, AnimInTime, new TweenProperties().Set("y", btnTermsOfUse.y - 190).PropertyToTween("y", "ease-out-sin")));
            }

            if (btnPrivacyPolicy != null)
            {
                sequence.Add(new Tween(btnPrivacyPolicy, 0, new TweenProperties().Set("visible", true).PropertyToTween("visible")), 0);
                sequence.Add(new Tween(btnPrivacyPolicy, AnimInTime, new TweenProperties().Set("y", btnPrivacyPolicy.y - 190).PropertyToTween("y", "ease-out-sin")));
            }
            if (btnCustomerCare != null)
            {
                sequence.Add(new Tween(btnCustomerCare, 0, new TweenProperties().Set("visible", true).PropertyToTween("visible")), 0);
                sequence.Add(new Tween(btnCustomerCare, AnimInTime, new TweenProperties().Set("y", btnCustomerCare.y - 190).PropertyToTween("y", "ease-out-sin")));
            }
            if (btnParentInfo != null)
            {
                sequence.Add(new Tween(btnParentInfo, 0, new TweenProperties().Set("visible", true).PropertyToTween("visible")), 0);
                sequence.Add(new Tween(btnParentInfo, AnimInTime, new TweenProperties().Set("y", btnParentInfo.y - 190).PropertyToTween("y", "ease-out-sin")));
            }

            // These tweens read the fields directly; the locals above hold the same references.
            if (btnConnect != null)
            {
                sequence.Add(new Tween(this.btnConnect, 0, new TweenProperties().Set("visible", true).PropertyToTween("visible")), 0);
                sequence.Add(new Tween(this.btnConnect, AnimInTime, new TweenProperties().Set("y", this.btnConnect.y - 190).PropertyToTween("y", "ease-out-sin")));
            }
            if (btnConnectRed != null)
            {
                sequence.Add(new Tween(this.btnConnectRed, 0, new TweenProperties().Set("visible", true).PropertyToTween("visible")), 0);
                sequence.Add(new Tween(this.btnConnectRed, AnimInTime, new TweenProperties().Set("y", this.btnConnectRed.y - 190).PropertyToTween("y", "ease-out-sin")));
            }


            if (btnMoreGames != null)
            {
                sequence.Add(new Tween(btnMoreGames, 0, new TweenProperties().Set("visible", true).PropertyToTween("visible")), 0);
                sequence.Add(new Tween(btnMoreGames, AnimInTime, new TweenProperties().Set("y", btnMoreGames.y - 190).PropertyToTween("y", "ease-out-sin")));
            }
            if (btnCookiesPolicy != null)
            {
                sequence.Add(new Tween(btnCookiesPolicy, 0, new TweenProperties().Set("visible", true).PropertyToTween("visible")), 0);
                sequence.Add(new Tween(btnCookiesPolicy, AnimInTime, new TweenProperties().Set("y", btnCookiesPolicy.y - 190).PropertyToTween("y", "ease-out-sin")));
            }

            if (btnLanguage != null)
            {
                sequence.Add(new Tween(btnLanguage, 0, new TweenProperties().Set("visible", true).PropertyToTween("visible")), 0);
                sequence.Add(new Tween(btnLanguage, AnimInTime, new TweenProperties().Set("y", btnLanguage.y - 190).PropertyToTween("y", "ease-out-sin")));
            }

            if (btnFAQ != null)
            {
                sequence.Add(new Tween(btnFAQ, 0, new TweenProperties().Set("visible", true).PropertyToTween("visible")), 0);
                sequence.Add(new Tween(btnFAQ, AnimInTime, new TweenProperties().Set("y", btnFAQ.y - 190).PropertyToTween("y", "ease-out-sin")));
            }

            if (btnDLC != null)
            {
                sequence.Add(new Tween(btnDLC, 0, new TweenProperties().Set("visible", true).PropertyToTween("visible")), 0);
                sequence.Add(new Tween(btnDLC, AnimInTime, new TweenProperties().Set("y", btnDLC.y - 190).PropertyToTween("y", "ease-out-sin")));
            }

            if (btnNotificationOptions != null)
            {
                sequence.Add(new Tween(btnNotificationOptions, 0, new TweenProperties().Set("visible", true).PropertyToTween("visible")), 0);
                sequence.Add(new Tween(btnNotificationOptions, AnimInTime, new TweenProperties().Set("y", btnNotificationOptions.y - 190).PropertyToTween("y", "ease-out-sin")));
            }

            if (btnClose != null)
            {
                /*
                 * In the past there was a bug where the cube from close button didn't have the correct
                 * alpha assigned to it in certain circumstances (debug editor is known to cause this).
                 * We believe we have fixed the reason that triggers this behavior (the creation of the
                 * EAGLView for rendering), but we securely reset the value here.
                 * Until further investigation is done this extra line of code shall remaint.
                 */
                btnClose.filters = new Ixtarex.Engine.UI.Flash.Filters.Filter[] { };

                sequence.Add(new Tween(btnClose, 0, new TweenProperties().Set("visible", true).PropertyToTween("visible")), 0);
                sequence.Add(new Tween(btnClose, AnimInTime, new TweenProperties().Set("y", btnClose.y - 190).PropertyToTween("y", "ease-out-sin")));
            }

            if (btnSaveProgress != null)
            {
                sequence.Add(new Tween(btnSaveProgress, 0, new TweenProperties().Set("visible", true).PropertyToTween("visible")), 0);
                sequence.Add(new Tween(btnSaveProgress, AnimInTime, new TweenProperties().Set("y", btnSaveProgress.y - 190).PropertyToTween("y", "ease-out-sin")));
            }

            // Logout slides in only for a registered player while ConnectionManager reports no
            // error; otherwise this pass queues nothing for it.
            var logoutButtonVisible = Ixtarex.Analytics.AnalyticsManager.Instance.PlayerIsRegistered()
                && ConnectionManager.Instance.IsError == false;
            if (btnLogout != null && logoutButtonVisible)
            {
                sequence.Add(new Tween(btnLogout, 0, new TweenProperties().Set("visible", true).PropertyToTween("visible")), 0);
                sequence.Add(new Tween(btnLogout, AnimInTime, new TweenProperties().Set("y", btnLogout.y - 190).PropertyToTween("y", "ease-out-sin")));
            }


            // Info and credits pop in: they are set visible at scale 0 and then scaled to 1. Both
            // are used without a null check, so both must be present.
            sequence.Add(new Tween(btnInfo, 0, new TweenProperties().Set("visible", true).Set("scaleX", 0f).Set("scaleY", 0f).PropertyToTween("visible", "scaleX", "scaleY")), 0);
            sequence.Add(new Tween(btnInfo, AnimInTime * this.ToSec, new TweenProperties().Set("scaleX", 1f).Set("scaleY", 1f).PropertyToTween("scaleX", "scaleY")));
            sequence.Add(new Tween(btnCredits, 0, new TweenProperties().Set("visible", true).Set("scaleX", 0f).Set("scaleY", 0f).PropertyToTween("visible", "scaleX", "scaleY")));
            sequence.Add(new Tween(btnCredits, AnimInTime * this.ToSec, new TweenProperties().Set("scaleX", 1f).Set("scaleY", 1f).PropertyToTween("scaleX", "scaleY")));

            #region Shows sound and music buttons

            // On consoles the close button moves left by the sound button's width and onto its
            // row. Sound and music are then added as children, and every staged button rises by 3
            // plus half its height; for example, a height of 80 lifts it 43.
            if (Ixtarex.Engine.Platform.IsConsole())
            {
                btnClose.x = btnClose.x - btnSound.width;
                btnClose.y = btnSound.y;
                this.AddChild(btnSound);
                this.AddChild(btnMusic);
                foreach (DisplayObject widget in getObjects())
                {
                    if (widget != null)
                    {
                        if (widget.stage != null)
                        {
                            widget.y = widget.y - (3 + widget.height / 2);
                        }
                    }
                }
            }
            else if (PlatformInfo.CurrentPlatform is PlatformInfo.PlatformType.iOS or PlatformInfo.PlatformType.Android or PlatformInfo.PlatformType.UWP)
            {
                // On iOS, Android and UWP the sound button moves onto the music button's row,
                // close stays where it is, and the same lift of 3 plus half the height applies.
                btnSound.y = btnMusic.y;
                this.AddChild(btnSound);
                this.AddChild(btnMusic);

                foreach (DisplayObject widget in getObjects())
                {
                    if (widget != null)
                    {
                        if (widget.stage != null)
                        {
                            widget.y = widget.y - (3 + widget.height / 2);
                        }
                    }
                }
            }

            #endregion

            // Final pass: each staged button is dropped 190 at once and a tween back to its prior
            // y is queued, starting (1 + i) * DelayInTime in. For example, y 300 becomes 490 and
            // the tween targets 300.
            DisplayObject[] objectsForAnims = getObjects();
            for (int i = 0; i < objectsForAnims.Length; ++i)
            {
                DisplayObject widget = objectsForAnims[i];
                if (widget != null)
                {
                    if (widget.stage != null)
                    {
                        widget.y = widget.y + 190;
                        sequence.Add(new Tween(widget, 0, new TweenProperties().Set("visible", true).PropertyToTween("visible")), (1 + i) * DelayInTime);
                        sequence.Add(new Tween(widget, AnimInTime * this.ToSec, new TweenProperties().Set("y", widget.y - 190).PropertyToTween("y", "ease-out-sin")));
                    }
                }
            }

            // The caller regains control here; the poll below starts only after the whole sequence
            // finishes.
            await sequence.Run();

            // Mandatory to be notified when app goes to background
            var tokenSource = new CancellationTokenSource();
            // The local tokenSource keeps the loop's own token, so the loop still sees
            // cancellation after the field has been cleared.
            cancellationTokenSource = tokenSource;
            while (!tokenSource.IsCancellationRequested)
            {
                // Checks at most once a second, so the loop can keep running for up to a second
                // after the screen leaves.
                await Task.Delay(1000);
                // Once off stage or hidden, the loop cancels its token and clears the field.
                // OnRemovedFromStage clears it as well, which is the state the assert expects;
                // Debug.Assert only takes effect in DEBUG builds.
                if(!this.worksAndVisible)
                {
                    tokenSource.Cancel();
                    cancellationTokenSource = null;
                }
            }

            Debug.Assert(cancellationTokenSource == null);
        }

        /// <summary>
        /// Slides the title 200 down with a back ease and hides it, swaps its text at 0.8 (800
        /// times ToSec) to labelID or text id 9252, then calls ShowTitle at 2.0. ShowTitle gets no
        /// labelID, so it shows text id 66.
        /// </summary>
        async void HideTitle(string labelID = null)
        {
            TweenSequence sequence = new TweenSequence()
                .Add(new Tween(this.textTitle, 1000f, new TweenProperties().Set("y", this.textTitle.y + 200).PropertyToTween("y", "ease-out-back")), 0)
                .Add(new Tween(this.textTitle, 500f, new TweenProperties().Set("visible", false).PropertyToTween("visible", "ease-in-quad")), 0)
                .AddCallback(new Action<object>(delegate (object a)
                {
                    this.textTitle.SetText(labelID ?? TextDatabase.getTextById(9252));
                }), 800 * this.ToSec)
                .AddCallback(new Action<object>(a => ShowTitle()), 2000 * this.ToSec);
            await sequence.Run();
        }
        /// <summary>
        /// Mirror of HideTitle: the title moves 200 up and turns visible, and its text becomes
        /// labelID or text id 66 at 0.8. After a hide the two moves cancel out; run on its own, it
        /// lifts the title 200 above where it was.
        /// </summary>
        async void ShowTitle(string labelID = null)
        {
            TweenSequence tweenSequence = new TweenSequence()
            .Add(new Tween(this.textTitle, 1000f, new TweenProperties().Set("y", this.textTitle.y - 200).PropertyToTween("y", "ease-out-back")), 0)
            .Add(new Tween(this.textTitle, 500f, new TweenProperties().Set("visible", true).PropertyToTween("visible", "ease-in-quad")), 0)
            .AddCallback(new Action(delegate ()
            {
                this.textTitle.SetText(labelID ?? TextDatabase.getTextById(66));
            }), 800 * this.ToSec);
            await tweenSequence.Run();
        }

        /// <summary>
        /// Matches the callback signature that pages and tween sequences take. It ignores obj and
        /// replays the menu without the title animation.
        /// </summary>
        void ShowSubMenuCallback(object obj)
        {
            ShowMainMenu(false);
        }

        /// <summary>
        /// Since 960 / 0.6 = 1600 and 640 / 0.6 ≈ 1067, at scale 1 the background is about 1600 by
        /// 1067. The size is set before base.OnResize runs.
        /// </summary>
        protected override void OnResize(object sender, EventArgs e)
        {
            bg.width = 960 * this.scaleX / 0.6f;
            bg.height = 640 * this.scaleY / 0.6f;

            base.OnResize(sender, e);
        }

        /// <summary>
        /// Parent info gets no return callback, so closing it does not replay the menu through
        /// ShowSubMenuCallback.
        /// </summary>
        void BtnParentInfo_TouchTap(object sender, TouchEventArgs touchEvent)
        {
            ProcessSubMenuClick();
            StartHideAnimation();
            NavigatorController.Instance.OpenParentInfo(this, null);

        }

        /// <summary>
        /// Opens the choices page and pushes the terms popup on top of it. No only removes the
        /// popup by name; yes rebuilds the stack around a new Options instance.
        /// </summary>
        void BtnManageMyChoices_TouchTap(object sender, TouchEventArgs touchEvent)
        {
            ProcessSubMenuClick();
            StartHideAnimation();
            NavigatorController.Instance.OpenManageMyChoicesSecondStep(this, null);

            var termsOfUsePopUp = (GobbleTermsOfUsePopup)MenuStack.Instance.Push(UIProps.GobbleTermsOfUsePopup);
            termsOfUsePopUp.onNo = () =>
            {
                MenuStack.Instance.TryRemoveMenu(termsOfUsePopUp.Name);
            };
            termsOfUsePopUp.onYes = () =>
            {
                // Yes rebuilds the menu stack and works on the new Options instance from
                // the menu stack's top menu. Its hide flag is cleared before ShowMainMenu so the connect
                // buttons refresh.
                MenuStack.Instance.PopToRoot();
                MenuStack.Instance.Push(ScreenID.OptionsScreen);
                // The session is removed after the new Options has been pushed, and the new-login
                // event goes out last with true as its data.
                Ixtarex.GoBackend721.UserUtils.RemoveGobbleSession();
                // The cast expects the OptionsScreen push to have left an Options on top; the
                // instance that handled the tap is not reused.
                Options optionsMainMenu = (Options)MenuStack.Instance.PeekMenu();
                optionsMainMenu.StartHideAnimationFlag = false;
                optionsMainMenu.ShowMainMenu(true);
                EventDispatcher.Dispatch(null, bootstrap.ACTIVATE_NEW_LOGIN, true);
            };
        }

        /// <summary>
        /// Accepts a tap and does nothing.
        /// </summary>
        void Empty_TouchTap(object sender, TouchEventArgs touchEvent)
        {
        }

        /// <summary>
        /// On Apple, the consent page opens after the hide animation. Elsewhere, the data
        /// collection view is pushed without a hide animation. Both routes return through
        /// ShowSubMenuCallback.
        /// </summary>
        void BtnDataCollection_TouchTap(object sender, TouchEventArgs touchEvent)
        {
            if (DataCollectionManager.Instance.IsApple())
            {
                ProcessSubMenuClick();
                StartHideAnimation();
                NavigatorController.Instance.OpenIosConsentPage(this, ShowSubMenuCallback);
            }
            else
            {
                ProcessSubMenuClick();
                MenuStack.Instance.Push(UIProps.GobbleDataCollectionView, this.ShowSubMenuCallback);
            }
        }

        /// <summary>
        /// Always opens the profile, without the terms or under-13 consent checks that
        /// BtnProfile_TouchTap applies.
        /// </summary>
        void BtnProfileNew_TouchTap(object sender, TouchEventArgs touchEvent)
        {
            ProcessSubMenuClick();
            StartHideAnimation();
            NavigatorController.Instance.OpenProfile(this, ShowSubMenuCallback);
        }

        /// <summary>
        /// Opens the more-info page without a return callback, so the menu is not replayed from
        /// here.
        /// </summary>
        void BtnMoreInfo_TouchTap(object sender, TouchEventArgs touchEvent)
        {
            ProcessSubMenuClick();
            StartHideAnimation();
            NavigatorController.Instance.OpenGobbleMoreInfo(this, null);
        }

        /// <summary>
        /// Three routes. On UWP with terms allowed, it awaits the terms popup and opens the profile
        /// only on yes; otherwise, when under-13 consent is required, it opens the consent page;
        /// otherwise it opens the profile. No leads to no further page.
        /// </summary>
        async void BtnProfile_TouchTap(object sender, TouchEventArgs touchEvent)
        {
            ProcessSubMenuClick();
            StartHideAnimation();
            if (PlatformInfo.CurrentPlatform == PlatformInfo.PlatformType.UWP && this.allowToShowTerms)
            {
                // The answer is kept in acceptedTerms, which OnFocusIn resets to false while terms
                // are allowed.
                this.acceptedTerms = await this.ShowTermsForWP(UIProps.WPProfileManage);
                if (this.acceptedTerms)
                {
                    NavigatorController.Instance.OpenProfile(this, ShowSubMenuCallback);
                }
            }
            else if (DataCollectionManager.Instance.RequiresConsentUnder13())
            {
                NavigatorController.Instance.OpenIosConsentPage(this, ShowSubMenuCallback);
            }
            else
            {
                NavigatorController.Instance.OpenProfile(this, ShowSubMenuCallback);
            }
        }

        /// <summary>
        /// Takes the same steps as BtnProfileNew_TouchTap; it is not part of ButtonTaps.
        /// </summary>
        void BtnChangeProfile_TouchTap(object sender, TouchEventArgs touchEvent)
        {
            ProcessSubMenuClick();
            StartHideAnimation();
            NavigatorController.Instance.OpenProfile(this, ShowSubMenuCallback);
        }

        /// <summary>
        /// Uses the same terms check as BtnProfile_TouchTap, with the same WPProfileManage terms
        /// menu, but has no under-13 consent route.
        /// </summary>
        async void BtnContacts_TouchTap(object sender, TouchEventArgs touchEvent)
        {
            ProcessSubMenuClick();
            StartHideAnimation();
            if (PlatformInfo.CurrentPlatform == PlatformInfo.PlatformType.UWP && this.allowToShowTerms)
            {
                this.acceptedTerms = await this.ShowTermsForWP(UIProps.WPProfileManage);
                if (this.acceptedTerms)
                {
                    NavigatorController.Instance.OpenContactScreen(this, ShowSubMenuCallback);
                }
            }
            else
            {
                NavigatorController.Instance.OpenContactScreen(this, ShowSubMenuCallback);
            }
        }

        /// <summary>
        /// Hides the menu and opens the terms of use; closing them returns through
        /// ShowSubMenuCallback.
        /// </summary>
        void BtnTermsOfUse_TouchTap(object sender, TouchEventArgs touchEvent)
        {
            ProcessSubMenuClick();
            StartHideAnimation();
            NavigatorController.Instance.OpenTermsOfUse(this, ShowSubMenuCallback);
        }
        /// <summary>
        /// Hides the menu and opens the privacy policy; closing it returns through
        /// ShowSubMenuCallback.
        /// </summary>
        void BtnPrivacyPolicy_TouchTap(object sender, TouchEventArgs touchEvent)
        {
            ProcessSubMenuClick();
            StartHideAnimation();
            NavigatorController.Instance.OpenPrivacyPolicy(this, ShowSubMenuCallback);
        }

        /// <summary>
        /// Hides the menu and opens customer care; closing it returns through ShowSubMenuCallback.
        /// </summary>
        void BtnCustomerCare_TouchTap(object sender, TouchEventArgs touchEvent)
        {
            ProcessSubMenuClick();
            StartHideAnimation();
            NavigatorController.Instance.OpenCustomerCare(this, ShowSubMenuCallback);
        }

        /// <summary>
        /// Pushes the more-games screen straight onto the menu stack, with no return callback to
        /// replay the menu.
        /// </summary>
        void BtnMoreGames_TouchTap(object sender, TouchEventArgs touchEvent)
        {
            ProcessSubMenuClick();
            StartHideAnimation();
            MenuStack.Instance.Push(UIProps.MoreGamesScreenFake);
        }

        /// <summary>
        /// Hides the menu and opens the cookies policy screen, with a return through
        /// ShowSubMenuCallback.
        /// </summary>
        void BtnCookiesPolicy_TouchTap(object sender, TouchEventArgs touchEvent)
        {
            ProcessSubMenuClick();
            StartHideAnimation();
            NavigatorController.Instance.OpenCookiesPolicyMainMenuScreen(this, ShowSubMenuCallback);
        }

        /// <summary>
        /// Hides the menu and opens language selection, with a return through ShowSubMenuCallback.
        /// </summary>
        void BtnLanguage_TouchTap(object sender, TouchEventArgs touchEvent)
        {
            ProcessSubMenuClick();
            StartHideAnimation();
            NavigatorController.Instance.OpenLanguages(this, ShowSubMenuCallback);
        }

        /// <summary>
        /// Hides the menu and opens the download content page, with a return through
        /// ShowSubMenuCallback.
        /// </summary>
        void BtnDLC_TouchTap(object sender, TouchEventArgs touchEvent)
        {
            ProcessSubMenuClick();
            StartHideAnimation();
            NavigatorController.Instance.OpenDownloadContent(this, ShowSubMenuCallback);
        }

        /// <summary>
        /// Opens the same hub login page that ConnectWithFacebook opens, but ignores its result, so
        /// IsNewAccountLinked stays unchanged.
        /// </summary>
        void BtnSaveProgress_TouchTap(object sender, TouchEventArgs touchEvent)
        {
            ProcessSubMenuClick();
            StartHideAnimation();
            NavigatorController.Instance.OpenFacebookHubLogin(this, ShowSubMenuCallback);
        }

        /// <summary>
        /// Opens notification options without a return callback.
        /// </summary>
        void BtnNotificationOptions_TouchTap(object sender, TouchEventArgs touchEvent)
        {
            ProcessSubMenuClick();
            StartHideAnimation();
            NavigatorController.Instance.OpenNotificationOptions(this, null);
        }

        /// <summary>
        /// Keeps the title in place and hides the sound buttons; showSoundButtons is false both for
        /// ProcessSubMenuClick and for the information screen.
        /// </summary>
        async void BtnInfo_TouchTap(object sender, TouchEventArgs touchEvent)
        {
            bool showSoundButtons = false;
            ProcessSubMenuClick(false, showSoundButtons);
            StartHideAnimation();

            string titleId = null;
            // Only the first tap on each Options instance passes text id 15008 as the title; later
            // taps pass null.
            if (analyticsButtonFirstVisit)
            {
                titleId = TextDatabase.getTextById(15008);
                analyticsButtonFirstVisit = false;
            }
            // Same UWP terms check as the profile and contacts buttons: the information screen
            // opens only on yes.
            if (PlatformInfo.CurrentPlatform == PlatformInfo.PlatformType.UWP && this.allowToShowTerms)
            {
                this.acceptedTerms = await this.ShowTermsForWP(UIProps.WPProfileManage);
                if (this.acceptedTerms)
                {
                    NavigatorController.Instance.OpenInformationScreen(titleId, this, ShowSubMenuCallback, showSoundButtons);
                }
            }
            else
            {
                NavigatorController.Instance.OpenInformationScreen(titleId, this, ShowSubMenuCallback, showSoundButtons);
            }
        }

        /// <summary>
        /// Clears the active flag and unhooks the handlers before base runs. The poll token is
        /// cancelled afterwards, so a ShowMainMenu loop that is still waiting exits on its next
        /// tick.
        /// </summary>
        protected override void OnRemovedFromStage(object sender, EventArgs e)
        {
            IsMainMenuActive = false;
            foreach (var (button, tap) in ButtonTaps())
            {
                if (button != null)
                    button.TouchTap -= tap;
            }
            base.OnRemovedFromStage(sender, e);
            if (cancellationTokenSource != null)
            {
                cancellationTokenSource.Cancel();
                cancellationTokenSource = null;
            }
        }

        /// <summary>
        /// Ignores the SNS type and only refreshes the save progress label.
        /// </summary>
        private void OnAccountLinkerFinished(SNSType obj)
        {
            this.RefreshButtonLabel();
        }

        /// <summary>
        /// Works out an old and a new account name. For Apple sign-in it first waits for
        /// StartNewLogin. For Facebook with matching names and NGData in the facebook namespace, it
        /// saves the auth token and UUID. It then refreshes the connect button if the menu is
        /// active.
        /// </summary>
        async void SnsLoginHandler(SNSType type)
        {
            Debug.WriteLine("************: Login message has arrived from {0} in Options Menu", type);

            bool newAccountConfirmedAppGotLinked = false;
            string oldAccountUserName = null;
            if(type == SNSType.AppleSignIn)
            {
                // StartNewLogin invokes its callback before it returns, so the await below finds
                // the task already completed.
                var tcs = new TaskCompletionSource<bool>();
                Debug.WriteLine("#### Waiting for new login...");
                StartNewLogin((accountLinked) =>
                {
                    Debug.WriteLine("#### Called back with {0}", accountLinked);
                    tcs.TrySetResult(accountLinked);
                });
                Debug.WriteLine("#### Continue after new login");
                newAccountConfirmedAppGotLinked = await tcs.Task;
                // For Apple, the old name is first taken from the Apple token; the block below may
                // move it to the new name.
                oldAccountUserName = SNSManager.AppleToken.Username;
            }
            else if(type == SNSType.Facebook)
            {
                oldAccountUserName = SNSManager.FacebookToken.Username;
            }


            string newAccountUserName = null;
            Debug.WriteLine(string.Format("************: {0} in Options Menu", type == SNSType.AppleSignIn? "Keychain" : "Facebook"));
            // For example, Apple with a new account linked gives new = Apple name and old =
            // Facebook name. Facebook gives old = Facebook name and new = the profile's
            // goldust_iden.
            if (type == SNSType.AppleSignIn && newAccountConfirmedAppGotLinked)
            {
                newAccountUserName = oldAccountUserName;
                oldAccountUserName = SNSManager.FacebookToken.Username;
            }
            else
            {
                newAccountUserName = GobbleProfileDataCollection.Instance.GobbleProfileData.goldust_iden;
            }

            GADataObject NGData = Ixtarex.GoBackend721.UserUtils.GetNGData();
            // The save runs only for Facebook when the Facebook token's name equals goldust_iden
            // and NGData exists with namespace "facebook"; Apple and other types never reach it.
            if (newAccountUserName == oldAccountUserName && NGData != null && type == SNSType.Facebook && NGData.GetNamespace() == "facebook")
            {
                UserUtils.SaveAuthToken(NGData);
                UserUtils.SaveGetBackUUID(NGData);

                Debug.WriteLine("#### Facebook logged in. GameTech attempts sign in.");
            }

            // When a sub-page is open the button is left alone; ShowMainMenu refreshes it on
            // return unless the hide flag is set.
            if (this.IsMainMenuActive)
                this.UpdateConnectButtonState();
        }

        /// <summary>
        /// Only logs and refreshes the connect button while the menu is active; no other state
        /// changes on logout.
        /// </summary>
        void SnsLogoutHandler(SNSType type)
        {
            Debug.WriteLine("************: Logout message has arrived from {0} in Options Menu", type);

            if (this.IsMainMenuActive)
                this.UpdateConnectButtonState();
        }

        //------------------------------- "CONNECT-WITH-FACEBOOK" BUTTON -------------------------------

        async void BtnConnect_TouchTap(object sender, TouchEventArgs touchEvent)
        {
            // Offline, it pushes the no-internet popup. Online and not logged into Facebook, it
            // starts a Facebook login asking for user_friends. Already logged in, it only
            // refreshes the connect button.
            if (Ixtarex.Engine.Platform.PlatformUtil.IsConnected() == false)
            {
                var noInternetPopupRoot = MenuStack.Instance.Push(UIProps.NoInternetPopUpBox);
                // The pushed menu must be a PostProgressNoInternet: the as cast gives null for any
                // other type, and the next line dereferences the result.
                var postProgressNoInternet = noInternetPopupRoot as PostProgressNoInternet;

                postProgressNoInternet.gameStateTemplate = this;
                //needs this delay to black screen after no-Internet screen
                await Task.Delay(500);

                var closeNoInternetMenu = true;
                // true asks the popup to close the no-internet menu, and the handler resumes once
                // OpenPopup's task ends.
                await postProgressNoInternet.OpenPopup(closeNoInternetMenu);
            }
            else if (!SNSManager.Instance.isFBLoggedIn())
            {
                SNSManager.Instance.FacebookLogin("user_friends", SNS_FLAG.NONE);
            }
            else
            {
                UpdateConnectButtonState();
            }
        }

        /// <summary>
        /// Three routes, checked in order. On UWP with terms allowed, it asks first and opens the
        /// hub login only on yes. When under-13 consent is required and Facebook consents are
        /// missing, it opens the consent page. Otherwise it opens the hub login. In the first two
        /// routes, a null result or goldust_new_account_confirmed counts as a newly linked account
        /// and dispatches EVENT_ADD_ACCOUNT.
        /// </summary>
        private void ConnectWithFacebook()
        {
            if (PlatformInfo.CurrentPlatform == PlatformInfo.PlatformType.UWP && allowToShowTerms)
            {
                ShowTermsForWP(UIProps.WPProfileManage, (acceptedTerms) =>
                {
                    if (acceptedTerms)
                    {
                        var fbLinkResult = NavigatorController.Instance.OpenFacebookHubLogin(this, null);
                        // Set inside the popup callback, so it changes only after the player
                        // answers; on no, IsNewAccountLinked keeps its earlier value.
                        IsNewAccountLinked = fbLinkResult == null || fbLinkResult.goldust_new_account_confirmed;
                        if (IsNewAccountLinked)
                        {
                            EventDispatcher.Dispatch(null, EVENTS.EVENT_ADD_ACCOUNT, null);
                        }
                    }
                });
                // Returns right after showing the popup; the flag and the event follow once the
                // popup is answered.
                return;
            }

            if (DataCollectionManager.Instance.RequiresConsentUnder13() && DataCollectionManager.Instance.FacebookConsentsAreMissing())
            {
                // The consent page's result is treated like a hub login result: null or
                // goldust_new_account_confirmed marks a link.
                var fbLinkResult = NavigatorController.Instance.OpenIosConsentPage(this, null);
                IsNewAccountLinked = fbLinkResult == null || fbLinkResult.goldust_new_account_confirmed;
                if (IsNewAccountLinked)
                {
                    EventDispatcher.Dispatch(null, EVENTS.EVENT_ADD_ACCOUNT, null);
                }
                return;
            }


            var newLink = NavigatorController.Instance.OpenFacebookHubLogin(this, null);
            var newLink2 = true;
            // With newLink2 set to true, this route always ends with the flag true and dispatches
            // EVENT_ADD_ACCOUNT, whatever newLink holds.
            IsNewAccountLinked = newLink == null || newLink2;
            if (IsNewAccountLinked)
            {
                EventDispatcher.Dispatch(null, EVENTS.EVENT_ADD_ACCOUNT, null);
            }
        }

        /// <summary>
        /// Google counterpart of BtnConnect_TouchTap: the same offline popup, otherwise a Google
        /// login if one is not active; when already logged in it does nothing.
        /// </summary>
        async void BtnConnectRed_TouchTap(object sender, TouchEventArgs touchEvent)
        {
            if (Ixtarex.Engine.Platform.PlatformUtil.IsConnected() == false)
            {
                var noInternetPopupRoot = MenuStack.Instance.Push(UIProps.NoInternetPopUpBox);
                var postProgressNoInternet = noInternetPopupRoot as PostProgressNoInternet;

                postProgressNoInternet.gameStateTemplate = this;
                //needs this delay to black screen after no-Internet screen
                await Task.Delay(500);

                var closeNoInternetMenu = true;
                await postProgressNoInternet.OpenPopup(closeNoInternetMenu);
            }
            else if (!SNSManager.Instance.isGoogleLoggedIn())
            {
                SNSManager.Instance.GoogleLogin(SNS_FLAG.NONE);
            }
        }

        /// <summary>
        /// Takes the same steps as a sub-page tap but opens no page, so the menu is replayed
        /// through the hide animation's callback. BackKeyHandler calls it with null arguments.
        /// </summary>
        private void BtnClose_TouchTap(object sender, TouchEventArgs touchEvent)
        {
            ProcessSubMenuClick();
            StartHideAnimation();
        }

        /// <summary>
        /// Shows text 11704 unless the backend login holds and some provider is signed in; then it
        /// shows the name of the first provider signed in, checked Facebook, then Google, then
        /// Apple. With adjustGameNameFontSize and Facebook name N, the label is a newline, the save
        /// text, another newline, then N; the Google and Apple branches ignore the flag.
        /// </summary>
        private async void RefreshButtonLabel()
        {
            var isLoggedIn = await ConnectionManager.Instance.IsLoggedIn();
            var isFacebookLoggedIn = SNSManager.Instance.isFBLoggedIn();
            var isGoogleLoggedIn = AccountsHelper.Instance.IsSNSLoggedIn(SNSType.Google) && AccountsHelper.Instance.GetSNSToken(SNSType.Google) != null;
            // Apple counts as signed in whenever an Apple token exists, whereas
            // UpdateConnectButtonState also asks AccountsHelper.
            var isAppleLoggedIn = SNSManager.AppleToken != null;

            string toSave = TextDatabase.getTextById(11704);
            // toMerge prefixes the save text with a line break when adjustGameNameFontSize is set;
            // otherwise it is the plain save text.
            string toMerge = UIUtils.adjustGameNameFontSize ? "\n" + toSave : toSave;

            if (isLoggedIn == false || (isAppleLoggedIn == false && !(isFacebookLoggedIn || isGoogleLoggedIn)))
            {
                if (UIUtils.adjustGameNameFontSize)
                {
                    this.btnSaveProgress.textValue = toMerge;
                }
                else
                {
                    this.btnSaveProgress.textValue = toSave;
                }
            }
            else
            {
                if (isFacebookLoggedIn)
                {
                    var name = SNSManager.FacebookToken.Username;
                    if (UIUtils.adjustGameNameFontSize)
                    {
                        this.btnSaveProgress.textValue = toMerge + "\n" + name;
                    }
                    else
                    {
                        this.btnSaveProgress.textValue = name;
                    }
                }
                else if (isGoogleLoggedIn)
                {
                    var name = AccountsHelper.Instance.GetAccountEmail(SNSType.Google);
                    this.btnSaveProgress.textValue = name;
                }
                else if (isAppleLoggedIn)
                {
                    var name = AccountsHelper.Instance.GetAccountEmail(SNSType.AppleSignIn);
                    this.btnSaveProgress.textValue = name ?? ""; // GNP-20256 - email not always provided by apple
                }
            }
        }

        /// <summary>
        /// Sets the hide flag, which stops ShowMainMenu from refreshing the connect buttons. It
        /// then builds tweens moving each present button 190 down, then a ShowSubMenuCallback at
        /// 0.2 (200 times ToSec), then the sound and music buttons on consoles and mobile. btnClose
        /// is tweened without a null check, so it must exist.
        /// </summary>
        private void StartHideAnimation()
        {
            StartHideAnimationFlag = true;

            TweenSequence tweenSequence = new TweenSequence();

            if (btnManageMyChoices != null)
                tweenSequence.Add(new Tween(this.btnManageMyChoices, AnimInTime, new TweenProperties().Set("y", this.btnManageMyChoices.y + 190).PropertyToTween("y")));
            if (btnProfile != null)
                tweenSequence.Add(new Tween(this.btnProfile, AnimInTime, new TweenProperties().Set("y", this.btnProfile.y + 190).PropertyToTween("y")));
            if (btnProfileNew != null)
                tweenSequence.Add(new Tween(this.btnProfileNew, AnimInTime, new TweenProperties().Set("y", this.btnProfileNew.y + 190).PropertyToTween("y")));
            if (btnDataCollection != null)
                tweenSequence.Add(new Tween(this.btnDataCollection, AnimInTime, new TweenProperties().Set("y", this.btnDataCollection.y + 190).PropertyToTween("y")));
            if (btnContacts != null)
                tweenSequence.Add(new Tween(this.btnContacts, AnimInTime, new TweenProperties().Set("y", this.btnContacts.y + 190).PropertyToTween("y")));
            if (btnMoreInfo != null)
                tweenSequence.Add(new Tween(this.btnMoreInfo, AnimInTime, new TweenProperties().Set("y", this.btnMoreInfo.y + 190).PropertyToTween("y")));
            if (btnTermsOfUse != null)
                tweenSequence.Add(new Tween(this.btnTermsOfUse, AnimInTime, new TweenProperties().Set("y", this.btnTermsOfUse.y + 190).PropertyToTween("y")));
            if (btnPrivacyPolicy != null)
                tweenSequence.Add(new Tween(this.btnPrivacyPolicy, AnimInTime, new TweenProperties().Set("y", this.btnPrivacyPolicy.y + 190).PropertyToTween("y")));
            if (btnCustomerCare != null)
                tweenSequence.Add(new Tween(this.btnCustomerCare, AnimInTime, new TweenProperties().Set("y", this.btnCustomerCare.y + 190).PropertyToTween("y")));
            if (btnParentInfo != null)
                tweenSequence.Add(new Tween(this.btnParentInfo, AnimInTime, new TweenProperties().Set("y", this.btnParentInfo.y + 190).PropertyToTween("y")));
            if (btnConnect != null)
                tweenSequence.Add(new Tween(this.btnConnect, AnimInTime, new TweenProperties().Set("y", this.btnConnect.y + 190).PropertyToTween("y")));
            if (btnConnectRed != null)
                tweenSequence.Add(new Tween(this.btnConnectRed, AnimInTime, new TweenProperties().Set("y", this.btnConnectRed.y + 190).PropertyToTween("y")));
            if (btnCookiesPolicy != null)
                tweenSequence.Add(new Tween(this.btnCookiesPolicy, AnimInTime, new TweenProperties().Set("y", this.btnCookiesPolicy.y + 190).PropertyToTween("y")));
            if (btnLanguage != null)
                tweenSequence.Add(new Tween(this.btnLanguage, AnimInTime, new TweenProperties().Set("y", this.btnLanguage.y + 190).PropertyToTween("y")));
            if (btnFAQ != null)
                tweenSequence.Add(new Tween(this.btnFAQ, AnimInTime, new TweenProperties().Set("y", this.btnFAQ.y + 190).PropertyToTween("y")));
            if (btnSaveProgress != null)
                tweenSequence.Add(new Tween(this.btnSaveProgress, AnimInTime, new TweenProperties().Set("y", this.btnSaveProgress.y + 190).PropertyToTween("y")));
            if (btnLogout != null)
                tweenSequence.Add(new Tween(this.btnLogout, AnimInTime, new TweenProperties().Set("y", this.btnLogout.y + 190).PropertyToTween("y")));
            if (btnInfo != null)
                tweenSequence.Add(new Tween(this.btnInfo, AnimInTime, new TweenProperties().Set("y", this.btnInfo.y + 190).PropertyToTween("y")));
            if (btnCredits != null)
                tweenSequence.Add(new Tween(this.btnCredits, AnimInTime, new TweenProperties().Set("y", this.btnCredits.y + 190).PropertyToTween("y")));

            tweenSequence.Add(new Tween(this.btnClose, AnimInTime, new TweenProperties().Set("y", this.btnClose.y + 190).PropertyToTween("y")));
            if (btnDLC != null)
                tweenSequence.Add(new Tween(this.btnDLC, AnimInTime, new TweenProperties().Set("y", this.btnDLC.y + 190).PropertyToTween("y")));
            if (btnMoreGames != null)
                tweenSequence.Add(new Tween(this.btnMoreGames, AnimInTime, new TweenProperties().Set("y", this.btnMoreGames.y + 190).PropertyToTween("y")));
            if (btnNotificationOptions != null)
                tweenSequence.Add(new Tween(this.btnNotificationOptions, AnimInTime, new TweenProperties().Set("y", this.btnNotificationOptions.y + 190).PropertyToTween("y")));

            // The callback replays ShowMainMenu(false), which slides the buttons back up by 190.
            var callback = new Action<object>(this.ShowSubMenuCallback);
            tweenSequence.AddCallback(callback, 200 * this.ToSec);

            // Sound and music move only on the platforms where ShowMainMenu added them as
            // children.
            if (Ixtarex.Engine.Platform.IsConsole())
            {
                tweenSequence.Add(new Tween(this.btnSound, AnimInTime, new TweenProperties().Set("y", this.btnSound.y + 190).PropertyToTween("y")));
                tweenSequence.Add(new Tween(this.btnMusic, AnimInTime, new TweenProperties().Set("y", this.btnMusic.y + 190).PropertyToTween("y")));
            }
            else if (PlatformInfo.CurrentPlatform is PlatformInfo.PlatformType.iOS or PlatformInfo.PlatformType.Android or PlatformInfo.PlatformType.UWP)
            {
                tweenSequence.Add(new Tween(this.btnSound, AnimInTime, new TweenProperties().Set("y", this.btnSound.y + 190).PropertyToTween("y")));
                tweenSequence.Add(new Tween(this.btnMusic, AnimInTime, new TweenProperties().Set("y", this.btnMusic.y + 190).PropertyToTween("y")));
            }
        }

        //-------------------------

        private void BtnCredits_TouchTap(object sender, TouchEventArgs touchEvent)
        {
            // Hides the menu and opens the credits, with a return through ShowSubMenuCallback.
            ProcessSubMenuClick();
            StartHideAnimation();
            NavigatorController.Instance.OpenCredits(this, ShowSubMenuCallback);
        }

        private void BtnFAQ_TouchTap(object sender, TouchEventArgs touchEvent)
        {
            // Opens the FAQ page without a return callback.
            ProcessSubMenuClick();
            StartHideAnimation();
            NavigatorController.Instance.OpenFAQPage(this, null);
        }

        /// <summary>
        /// Runs base first. While terms are allowed, every focus sets acceptedTerms back to false,
        /// so the next gated tap shows the terms popup again.
        /// </summary>
        public override void OnFocusIn(ViewsStackActionArgs<Menu> actionArgs)
        {
            base.OnFocusIn(actionArgs);
            if (this.allowToShowTerms)
            {
                this.acceptedTerms = false;
            }
        }

        #region UPDATE_UI

        /// <summary>
        /// Shows the player's name.
        /// </summary>
        private void SetPlayerDatas()
        {
            // The name is written only when goldust_iden and profileName are both set; otherwise
            // textPlayerID keeps its previous text.
            if (GobbleProfileDataCollection.Instance.GobbleProfileData.goldust_iden != null)
            {
                var playerName = GobbleProfileDataCollection.Instance.GobbleProfileData.profileName;
                if (playerName != null)
                {
                    playerName = L10N.LoginStringUtils.GetShortenedName(playerName);
                    playerName = L10N.LoginStringUtils.PrefixNameWithGuestIfNeeded(playerName);
                    this.textPlayerID.text = playerName + " ";
                }
            }
        }

        /// <summary>
        /// rightSide is fixed at false, so the button always gets LeftLayout(40), is made visible,
        /// and starts at btnCookiesPolicy's x. iOS with a Facebook token moves it to btnMoreInfo's
        /// x; UWP moves it to btnParentInfo's x. Finally the text becomes id 10484.
        /// </summary>
        void UpdateConnectButtonLabel()
        {
            bool rightSide = false;
            this.btnConnect.horizontalLayout = rightSide == false ? new LeftLayout(40) : new RightLayout(40);
            this.btnConnect.visible = rightSide == false;
            // The child must exist under that name, or reading x throws.
            this.btnConnect.x = this.getChildByName("btnCookiesPolicy").x;

            if (PlatformInfo.CurrentPlatform == PlatformInfo.PlatformType.iOS)
            {
                // Only present on IOS when Facebook is set as a packet.
                if (SNSManager.FacebookToken != null)
                {
                    this.btnConnect.x = this.getChildByName("btnMoreInfo").x;
                }
            }

            if (PlatformInfo.CurrentPlatform == PlatformInfo.PlatformType.UWP)
            {
                this.btnConnect.x = this.getChildByName("btnParentInfo").x;
            }

            // Fixing layout for regions with long button labels
            var confirmedRight = rightSide == false ? this.btnConnect.x == currentLayout.x : this.btnConnect.x + this.btnConnect.width == currentLayout.x + currentLayout.width;
            if (confirmedRight == false && (PlatformInfo.CurrentPlatform == PlatformInfo.PlatformType.iOS == false))
            {
                this.btnConnect.x = currentLayout.x + this.btnConnect.width * 0.07f;
            }
            this.btnConnect.textValue = TextDatabase.getTextById(10484);
        }

        void UpdateConnectButtonRedLabel()
        {
            // This button is not used anymore, it acts as a mask for the previous btnConnect used for Apple login
            this.btnConnectRed.x = this.btnConnect.x;
            // Copies btnConnect's x and layout at call time, so the red button lines up wherever
            // the connect button sits at that moment.
            this.btnConnectRed.horizontalLayout = this.btnConnect.horizontalLayout;

            this.btnConnectRed.textValue = TextDatabase.getTextById(10487);
        }

        /// <summary>
        /// Decides whether the profile and contacts buttons show. With no profile name, they show
        /// only when under-13 consent is not required; with a name and consent required, only on
        /// iOS; otherwise always. For example, a named profile with consent required on Android
        /// hides them.
        /// </summary>
        void UpdateDataCollection()
        {
            bool isConsentRequired = DataCollectionManager.Instance.RequiresConsentUnder13();
            bool enabled;

            if (GobbleProfileDataCollection.Instance.GobbleProfileData.profileName == null)
            {
                enabled = !isConsentRequired;
            }
            else if (isConsentRequired == true)
            {
                enabled = PlatformInfo.CurrentPlatform == PlatformInfo.PlatformType.iOS;
            }
            else
            {
                enabled = true;
            }

            // The older profile button shows only when no btnProfileNew exists, so the two never
            // appear together.
            btnProfile.visible = (btnProfileNew == null) && enabled;

            if (btnProfileNew != null)
            {
                btnProfileNew.visible = enabled;

                var language = LocalizationManager.MainLanguage;
                // For Simplified Chinese Mandarin or Korean, the text offset is set to -15; the
                // cast requires btnProfileNew to be a SquareButtonWithFixedTextPosition.
                if (LanguageInfo.ChineseSimplifiedMandarin.Equals(language) ||
                    LanguageInfo.Korean.Equals(language))
                {
                    (btnProfileNew as SquareButtonWithFixedTextPosition).fixTextPosition = -15;
                }
            }

            btnContacts.visible = enabled;
            // Customer care visibility follows the same rule only on UWP; on other platforms it is
            // left as it is.
            if (PlatformInfo.CurrentPlatform == PlatformInfo.PlatformType.UWP == true)
            {
                btnCustomerCare.visible = enabled;
            }
        }

        void UpdateGameCenterLoginText()
        {
        }

        /// <summary>
        /// This adds Login or Log out event listeners to the SNS buttons 
        /// <see cref="Ixtarex.CaptainPlanet.SocialManager.SNSType.SNS_FACEBOOK"/>
        /// or <see cref="Ixtarex.CaptainPlanet.SocialManager.SNSType.SNS_GOOGLE"/>
        /// </summary>
        async void UpdateConnectButtonState()
        {
            // Fills btnConnect and its MixData tooltip data for three cases. With no login
            // anywhere, it shows text 11704 at size 26. With a Facebook or Google login, it shows
            // the provider's text and name on two lines. With only an Apple login, it does the
            // same with text 15006. A backend login with no provider leaves the tooltip data
            // default. UpdateConnectButtonLabel then runs in every case and sets the text to
            // 10484.
            var isLoggedIn = await ConnectionManager.Instance.IsLoggedIn();
            var isFacebookLoggedIn = SNSManager.Instance.isFBLoggedIn();
            var isGoogleLoggedIn = AccountsHelper.Instance.IsSNSLoggedIn(SNSType.Google) && AccountsHelper.Instance.GetSNSToken(SNSType.Google) != null;
            var isAppleLoggedIn = AccountsHelper.Instance.IsSNSLoggedIn(SNSType.AppleSignIn) && AccountsHelper.Instance.GetSNSToken(SNSType.AppleSignIn) != null;
            var isLoggedInWithThirdPartyConnection = isFacebookLoggedIn || isGoogleLoggedIn;

            var clearData = new UserDataClearForFFH.ClearDataTooltipParams();

            if (isLoggedIn == false && isAppleLoggedIn == false && isLoggedInWithThirdPartyConnection == false)
            {
                this.btnConnect.horizontalLayout = new LeftLayout(40);
                this.btnConnect.visible = true;
                var normalTextSize = 26;
                this.btnConnect.textSize = normalTextSize;

                this.btnConnect.textValue = TextDatabase.getTextById(11704);
                this.btnConnect.relocateInCenter();
                Button simpleButton = null;

                // Only iOS and Android pick the button whose base clip and position feed the
                // tooltip data below.
                if (PlatformInfo.CurrentPlatform == PlatformInfo.PlatformType.iOS)
                {
                    simpleButton = this.btnConnect;
                }
                else if (PlatformInfo.CurrentPlatform == PlatformInfo.PlatformType.Android)
                {
                    simpleButton = this.btnConnectRed;
                    this.btnConnectRed.relocateInCenter();
                }

                clearData.background = simpleButton.getChildByName("btnBase") as MovieClip;
                clearData.connectTextID = 11704;
                clearData.connectTextSize = normalTextSize;
                clearData.width = this.getChildByName("btnMoreInfo").width;
                // On the 960-wide layout the tooltip width is fixed at 584 instead of the
                // more-info button's width.
                if (currentLayout.width == 960)
                {
                    clearData.width = 584;
                }
                // Gap from the chosen button's right edge to the background's right edge. For
                // example, bg at x 0 and width 1600 with the button at x 1000 and width 400 gives
                // 200.
                clearData.distanceToRight = this.getChildByName("bg").x + this.getChildByName("bg").width - (simpleButton.x + simpleButton.width);
            }
            else if (isLoggedInWithThirdPartyConnection)
            {
                // The provider text depends on whether a Facebook token exists, while the name
                // depends on isFacebookLoggedIn; Google supplies the account email.
                var thirdParty = SNSManager.FacebookToken != null ? TextDatabase.getTextById(10283) : TextDatabase.getTextById(15005);
                var name = isFacebookLoggedIn ? SNSManager.FacebookToken.Username : AccountsHelper.Instance.GetAccountEmail(SNSType.Google);
                UIUtils.setInfoInTwoLines(this.btnConnect, thirdParty, name);

                // Both provider branches require btnConnect to be a SquareButtonBrown with "bg"
                // and "tfText" children.
                clearData.background = (btnConnect as SquareButtonBrown).getChildByName<MovieClip>("bg");
                var connectTextID = SNSManager.FacebookToken != null ? 10283 : 15005;
                clearData.connectTextID = connectTextID;
                clearData.connectTextSize = UIUtils.GetTextSizeFromTextField(btnConnect.getChildByName("tfText") as Textfield);
                clearData.textValue = this.btnConnect.textValue;
                clearData.width = (btnConnect as SquareButtonBrown).width;
                if (currentLayout.width == 960)
                {
                    clearData.width = 584;
                }
            }
            else if (isAppleLoggedIn)
            {
                var thirdParty = TextDatabase.getTextById(15006);
                var name = AccountsHelper.Instance.GetAccountEmail(SNSType.AppleSignIn);
                name = name ?? ""; // GNP-20256 - email not always provided by apple
                UIUtils.setInfoInTwoLines(this.btnConnect, thirdParty, name);

                clearData.background = (btnConnect as SquareButtonBrown).getChildByName<MovieClip>("bg");
                clearData.connectTextID = 15006;
                clearData.connectTextSize = UIUtils.GetTextSizeFromTextField(btnConnect.getChildByName("tfText") as Textfield);
                clearData.textValue = this.btnConnect.textValue;
                clearData.width = (btnConnect as SquareButtonBrown).width;
                if (currentLayout.width == 960)
                {
                    clearData.width = 584;
                }
            }

            this.btnConnect.MixData = clearData;

            this.UpdateConnectButtonLabel();
        }

        /// <summary>
        /// Hides the red button when the backend login holds or Google is not signed in. Otherwise
        /// it writes text 15005 and the Google token's user name on two lines, then copies place
        /// and layout from btnConnect.
        /// </summary>
        async void UpdateConnectButtonRedState()
        {
            var isLoggedIn = await ConnectionManager.Instance.IsLoggedIn();
            var isGoogleLoggedIn = AccountsHelper.Instance.IsSNSLoggedIn(SNSType.Google) && AccountsHelper.Instance.GetSNSToken(SNSType.Google) != null;

            if (isLoggedIn == true || isGoogleLoggedIn == false)
            {
                this.btnConnectRed.visible = false;
                return;
            }

            var thirdParty = TextDatabase.getTextById(15005);
            UIUtils.setInfoInTwoLines(this.btnConnectRed, thirdParty, SNSManager.GoogleToken.Username);

            this.UpdateConnectButtonRedLabel();
        }

        #endregion

        /// <summary>
        /// Ignores cred and only sets IsNewAccountLinked to true; ConnectWithFacebook overwrites
        /// the flag the next time it sets it.
        /// </summary>
        private void OnNewAccountLinked(string cred)
        {
            IsNewAccountLinked = true;

            Debug.WriteLine("#### New cred received");
        }
    }
}
