/*
 * Builds and runs the battle pass screen. ShowBattlePassScreen waits for the welcome-back flow to
 * end, then creates and shows the screen. OnAddedToStage sets up the backgrounds, the close button
 * for the current orientation, redirection handling and the top strip. InitScrollingList sets up
 * the progress bar and the SocialEventsManager scrolling list for the running battle pass event.
 * On focus, FindFirstClaimButton stores the first claimable tier and its reward category in two
 * shared fields, and the tier loops then activate every tier up to it, either at once or after a
 * tutorial scroll. Leaving the stage acknowledges the last seen tier and notifies other systems.
 */
using Game;
using Game.Components;
using Game.Scripts;
using Game.SideProgress.BattlePass;
using Game.SocialEvents;
using Game.SocialEvents.Rewarding;
using Ixtarex.Aspects;
using Ixtarex.Engine;
using Ixtarex.Engine.UI.Animation;
using Ixtarex.Engine.UI.Controls;
using Ixtarex.Engine.UI.Diagnostics;
using Ixtarex.Engine.UI.Flash.Display;
using Ixtarex.Engine.UI.Flash.Text;
using Ixtarex.Engine.UI.Input;
using Ixtarex.Logs;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reactive.Disposables;
using System.Threading;
using System.Threading.Tasks;
using UserInterface.Components;
using UserInterface.MovieClips;
using UserInterface.Redirections;
using UserInterface.Screens;
using Game.SocialEvents.TemplateReaders;
using Game.Tutorials;
using Ixtarex.Engine.UI;

namespace UserInterface.Screens
{
    public partial class BattlePass : UIMenu
    {
        public TemplateBg bg;
        public MovieClip topBg;
        public BattlePassButton battlePassButton;
        public UIButton btnInfo;
        public UIButton btnClose;
        public UIButton btnCloseOFT;
        public UITimer timer;
        public MovieClip iconUnlockTick;
        public MovieClip scrollArea;
        public MovieClip bottomMask;
        public CollectionEventProgressBar collectionProgress;

        /// <summary>
        /// Set by FindFirstClaimButton and read by the tier activation loops in OnFocusIn and
        /// TutorialScrolling; Unknown and 100 mean that no current tier with a claim button was
        /// found.
        /// </summary>
        BattlePass.RewardType categoryOfFirstClaimableReward;
        int tierOfFirstClaimableReward;

        private Action tutorialScrollingFinished;

        bool tierUnlockHappens = false;

        Coroutine animationCoroutine;
        /// <summary>
        /// Cancelled, if set, when the screen leaves the stage.
        /// </summary>
        private CancellationTokenSource cts;

        /// <summary>
        /// Vertical distance from the top page border to the scroll area, used by InitScrollArea.
        /// </summary>
        private const float topBgOffset = 266f;

        /// <summary>
        /// Created once per screen in the constructor; supplies the main background asset path and
        /// the score indicator tag.
        /// </summary>
        private readonly BattlePassContent content;

        /// <summary>
        /// Declared async void, so callers cannot await it. The two welcome-back waits run in this
        /// order, and the screen is created only after both complete. Throws before any waiting if
        /// no UIManager instance exists.
        /// </summary>
        public async static void ShowBattlePassScreen()
        {
            UIManager uiManager = UIManager.Instance;
            if (uiManager == null)
            {
                throw new InvalidOperationException("uiManager is null");
            }

            WelcomeBackEventsManager welcomeBackEventsManager = GameSingleton<WelcomeBackEventsManager>.Instance;
            Task closedWbTask = welcomeBackEventsManager.WaitWelcomeBackEventClosePressed();
            await closedWbTask;

            closedWbTask = welcomeBackEventsManager.WaitEndOfWelcomeBackScreenFlow();
            await closedWbTask;

            BattlePass screen = uiManager.CreateScreen<BattlePass>();
            screen.m_menuState = UIMenuState.SPLASHSCREEN;
            UIManager.Instance.ShowScreen(screen, false);
        }

        public override InteractiveObject BackKeyHandler => this.btnClose;

        /// <summary>
        /// Assigning a non-null delegate appends it to the callbacks already stored; assigning null
        /// clears all of them.
        /// </summary>
        public Action TutorialScrollingFinished { set { this.tutorialScrollingFinished = value != null ? tutorialScrollingFinished + value : value; } }

        private BattlePassDataProvider battlePassData => BattlePassDataProvider.Instance;
        
        /// <summary>
        /// Queried from SocialEventsManager on every access rather than cached; callers treat null
        /// as no running battle pass event.
        /// </summary>
        private SocialEvent BattlePassEvent =>
            GameSingleton<SocialEventsManager>.Instance.GetFirstRunningEventOfType(SocialEvent.EventType.BattlePass);

        private TimeManager timeManager => GameSingleton<TimeManager>.Instance;

        public BattlePass()
        {
            this.content = new BattlePassContent();
        }

        /// <summary>
        /// Base setup runs first. InitTopBackground is async, so its later steps finish after this
        /// method returns, once the score indicator tag has been fetched.
        /// </summary>
        protected override void OnAddedToStage(object sender, EventArgs e)
        {
            base.OnAddedToStage(sender, e);
            
            base.m_GameScreenType = "BattlePass";
            this.InitBackground();

            this.InitCloseButton();

            this.SetRedirections();

            this.InitTopBackground();
        }

        void InitBackground()
        {
            // Returns early when bg fails UIUtils.CheckDisplayObject, which also skips the notch
            // adjustment.
            if (!UIUtils.CheckDisplayObject(this.bg, nameof(this.bg), null, false))
                return;

            this.bg.Init(TemplateBg.TemplateBgSize.CUSTOM, TemplateBg.TemplateBgTitleBarType.SCROLLER, E_SKU.NONE,
                        true, TemplateBg.DEFAULT_HEADER_TYPE, 0, false, false, false, TemplateBg.DEFAULT_FOOTER_TYPE, 0, false, true);
            
            // The bitmap is stretched to the full stage size and added at the start of bg's
            // children, so the template content draws over it.
            IrisAssetPath path = this.content.MainScreenBackground;
            Bitmap background = UIUtils.GetBitmapFromIrisTexture(path.Atlas, path.TexturePath);
            background.Width = this.stage.StageWidth;
            background.Height = this.stage.StageHeight;
            this.bg.AddToBeginning(background);

            if (PlatformSpecifics.Specifics.isNotchDevice())
            {
                this.AdjustObjectsForNotch();
            }
        }

        void AdjustObjectsForNotch()
        {
            // Only battlePassButton is shifted horizontally by the template's notch spacing; other
            // children keep their positions.
            float cardOrientationMargin = TemplateBg.SPACING_FOR_NOTCH;
            this.battlePassButton.x += cardOrientationMargin;
        }

        void InitCloseButton()
        {
            // Only one of the two close buttons is made visible, chosen by orientation, and both
            // get the same localized label.
            if (UIManager.Instance.IsCurrentOrientationPortait())
            {
                this.btnClose.visible = true;
                UIUtils.LocalizeTextfield(this.btnClose.Textfield, "CORE_BUTTON_CLOSE");
            }
            else
            {
                this.btnCloseOFT.visible = true;
                UIUtils.LocalizeTextfield(this.btnCloseOFT.Textfield, "CORE_BUTTON_CLOSE");
            }
            // When the progress bar reports it has loaded, a callback is queued on
            // tutorialScrollingFinished that refreshes the bar and starts the timer; nothing runs
            // until that delegate is invoked.
            this.collectionProgress.loaded += (e) =>
            {
                this.tutorialScrollingFinished += (() =>
                {
                    this.collectionProgress.UpdateProgressBar();
                    SocialEvent battlePassEvent = this.BattlePassEvent;
                    // Skips the timer when no battle pass event is running. Otherwise the
                    // remaining seconds are truncated by the int cast, so 90.7 becomes 90.
                    if (battlePassEvent != null)
                        this.timer.Init((int)battlePassEvent.EndTime.TimeLeft.TotalSeconds, null);
                });
            };
        }

        async void InitTopBackground()
        {
            if (!UIUtils.CheckDisplayObject(this.topBg, nameof(this.topBg), null, false))
                return;

            // The tag must be loaded before ScoreIndicatorTag is read below; the remaining steps
            // run after this await, possibly after OnAddedToStage has returned.
            await this.content.GetScoreIndicatorTag();

            Bitmap background = UIUtils.GetBitmapFromIrisTexture("SHARED_PACKAGE", this.content.ScoreIndicatorTag);
            // Only the width is stretched to the stage; the height is left unchanged.
            background.Width = this.stage.StageWidth;

            this.topBg.addChild(background);

            // Aligns the strip with the same top page border that InitScrollArea uses as its base.
            this.topBg.y = TemplateBg.GetTopPageBorder();
        }

        void InitProgressBar()
        {
            if (!UIUtils.CheckDisplayObject(this.collectionProgress, nameof(this.collectionProgress), null, false))
                return;

            CollectionEventProgressBar.CollectionConfig cfg = new CollectionEventProgressBar.CollectionConfig
            {
                progressFrame = "icon_progress_bar_star",
                progressBarBackgroundFrame = "progress_bar_milestones",
                previousMilestoneFrame = "icon_progress_bar_star_checked",
                leftIndicatorFrame = "icon_progress_bar_star_checked",
                noMilestoneFrame = null,
                extraTextfieldFilter = MovieClip.FilterNone,
                extraTextfieldMovementYValue = 32f,
                collectionProgressBarDistance = 72f,
                collectionProgressBarWidthAdjust = 0.888f
            };

            // Uses SocialEvent.FindEvent rather than the BattlePassEvent property, which asks
            // SocialEventsManager for the first running event.
            Game.SocialEvents.SocialEvent eventType = SocialEvent.FindEvent(Game.SocialEvents.SocialEvent.EventType.BattlePass);
            this.collectionProgress.InitWithConfig(eventType, cfg);

            StartShowAnimation();
        }

        void InitBottomMask()
        {
            if (!UIUtils.CheckDisplayObject(this.bottomMask, nameof(this.bottomMask), null, false))
                return;

            UIUtils.UGS(this.bottomMask).filter = MovieClip.FilterNone;
            // do not show the mask until animation finishes
            this.bottomMask.visible = false;
            this.AddSkipableAnimBlocker(this.bottomMask, (EventHandler<TouchEventArgs>)null);
        }

        void InitScrollArea()
        {
            if (!UIUtils.CheckDisplayObject(this.scrollArea, nameof(this.scrollArea), null, false))
                return;

            // With a top page border of 100, for example, the scroll area starts at 366.
            this.scrollArea.y = TemplateBg.GetTopPageBorder() + topBgOffset;
        }
        
        /// <summary>
        /// The progress bar, mask and scroll area are set up before the list is built. With no
        /// running event the method stops after logging and setting btnClose to state 1, so the
        /// bottom mask stays hidden and no scrolling list is created.
        /// </summary>
        private void InitScrollingList()
        {
            this.InitProgressBar();
            this.InitBottomMask();
            this.InitScrollArea();
            this.SetSwqActionListener(new SwqActionDelegate((this.HandleMenuAction)));
            this.SetSwqBottomMaskMoveDelegate((IBottomMaskMove)null);
            if (BattlePassEvent == null)
            {
                Log.Error("Trying to ShowScreen when BattlePass is not RUNNING DateTime: " + DateTime.Now);
                this.btnClose.SetState(1, false);

                return;
            }
            string str;
            // The chosen string is passed as the first argument to InitScrollingList. States other
            // than Running and Reward log an error and return, which also leaves the mask hidden.
            switch (BattlePassEvent.State)
            {
                case SocialEvent.EventState.Running:
                    str = "graph_duel_battle_pass_offset_y";
                    break;

                case SocialEvent.EventState.Reward:
                    str = "graph_duel_battle_pass_bottom_mask_row";
                    // In the Reward state, btnClose is set to state 1 only when the current tier
                    // has ever been reached; the break inside the if has the same effect as the
                    // one after it.
                    if (this.battlePassData.HasEverReachedCurrentTier())
                    {
                        this.btnClose.SetState(1, false);
                        break;
                    }
                    break;

                default:
                    Log.Error("Trying to ShowScreen of State: " + BattlePassEvent.State + " of EventType: BattlePass, Event: " + BattlePassEvent);
                    return;
            }
            // The mask is made visible here, after the state check, rather than in InitBottomMask.
            this.bottomMask.visible = true;

            // Layout parameters are handed to the manager before the list is initialised, in this
            // order.
            GameSingleton<SocialEventsManager>.Instance.SetScrollingListParams(this.BattlePassEvent, this.GetOTLCLowLimitValue(), this.GetOTLCHighLimitValue(), 
                                                                                this.GetOTLButtonsLowLimitValue(), this.GetOTLBottomMaskMovementValue());

            GameSingleton<SocialEventsManager>.Instance.InitScrollingList(str, this.GetOTLTotalNumberOfClaimButtonsValue(),
                        this.GetOTLNumberOfClaimButtonsPerRowValue(), this.GetOTLNumberOfRedeemButtonsValue(), this.GetOTLDistanceBetweenItemsValue(),
                        this.GetOTLVerticalDistanceBetweenFrontLineButtonsValue(), this.GetOTLVerticalDistanceBetweenBackgroundLineButtonsValue(),
                        this.GetOTLIndividualControllerAddObjectCallback(), this.GetOTLControllerRefreshCallback());

            this.AddFilters(this.scrollArea, -2135248384);

            // Only the Reward state calls UpdateData here; the Running state does not.
            if (BattlePassEvent.State == SocialEvent.EventState.Reward)
                this.UpdateData(true);

        }

        private void SetRedirections()
        {
            // Only redirections of the nested Redirection type reach HandleBattlePassRedirection,
            // and the subscription is tied to this screen through AddTo.
            this.Redirections
                .OfType<Redirection>()
                .Subscribe((r) => HandleBattlePassRedirection(r))
                .AddTo(this);
        }

        void HandleBattlePassRedirection(BattlePass.Redirection redirection)
        {
            // A purchase redirection that arrives before the tutorial is done finishes the
            // tutorial through SceneLoader; other redirections have no effect.
            if (redirection.JustPurchased)
            {
                if (!GameSingleton<TutorialManager>.Instance.HasFinishedTutorial())
                {
                    GameSingleton<SceneLoader>.Instance.FinishTutorial(null);
                }
            }
        }

        public override void OnFocusIn(ViewsStackActionArgs<Menu> actionArgs)
        {
            base.OnFocusIn(actionArgs);

            // A tutorialScrollingDelay of -1 means no tutorial scroll is pending. Otherwise
            // TutorialScrolling, being async, returns at its first await, and SuccessfulFocusIn
            // below runs before the scroll completes.
            if (this.tutorialScrollingDelay != -1)
            {
                // check the quest corresponding to the reward and start the showing animation with that quest after it
                this.TutorialScrolling(this.tutorialScrollingTo, (int)this.tutorialScrollingDelay);
            }
            else
            {
                FindFirstClaimButton();

                // Activates, in child order, every tier not yet activated that comes before the
                // first claimable tier, or at or before it when its button's category matches.
                // Suppose tier 5 Premium is recorded: tier 3 is activated, tier 5 with a Free
                // button is not, tier 5 with a Premium button is, and tier 7 is not. If no claim
                // button was found, the sentinel 100 activates every tier numbered below 100.
                foreach (DisplayObject displayObject in this.scrollArea.Content.children)
                {
                    if (displayObject is BattlePassTier battlePassTier)
                    {
                        BattlePassButton button = battlePassTier.transform.gameObject.GetComponentInChildren<BattlePassButton>();
                        if (button != null)
                        {
                            // A button whose m_battlePassTier is 1 counts as Free; any other value
                            // counts as Premium.
                            BattlePass.RewardType buttonRewardType = button.m_battlePassTier == 1 ? BattlePass.RewardType.Free : BattlePass.RewardType.Premium;
                            if (((buttonRewardType == this.categoryOfFirstClaimableReward && battlePassTier.TierNumber <= this.tierOfFirstClaimableReward) || battlePassTier.TierNumber < tierOfFirstClaimableReward) && !this.IsTierActivated(battlePassTier.TierNumber))
                                this.ActivateTier(displayObject, battlePassTier.TierNumber);
                        }
                    }
                }
            }

            // Runs after both branches above.
            SuccessfulFocusIn(actionArgs);
        }
        
        /// <summary>
        /// Returns without touching frontReadyControlButton when the event is not Running (also
        /// when no event exists, through the null-conditional) or when all rewards are claimed.
        /// Otherwise, if the current tier has ever been reached, the button gets btnClose as its
        /// closing mechanism; if not, it is disabled and handed to bg.SetLastTierButtonReady.
        /// </summary>
        void SuccessfulFocusIn(ViewsStackActionArgs<Menu> actionArgs)
        {
            bool hasEverReachedCurrentTier = battlePassData.HasEverReachedCurrentTier();

            if (this.BattlePassEvent?.State != Game.SocialEvents.SocialEvent.EventState.Running ||
                this.battlePassData.HasClaimedAllRewards())
                return;

            if (hasEverReachedCurrentTier)
            {
                frontReadyControlButton.ClosingMechanism = btnClose;
            }
            else
            {
                this.frontReadyControlButton.enabled = false;
                this.bg.SetLastTierButtonReady(this.frontReadyControlButton);
            }
        }

        /// <summary>
        /// Waits for the first MoveCompleted from battlePassEventFlashListAux and then for delay
        /// milliseconds. It then recomputes the first claim button, activates tiers with the same
        /// rule as OnFocusIn and starts the progress bar animation toward tierToScrollTo.
        /// </summary>
        async void TutorialScrolling(int tierToScrollTo, int delay)
        {
            var tcs = new TaskCompletionSource<bool>();
            var t = tcs.Task;
            void HandleMove(object sender, MoveEventArgs e)
            {
                // TrySetResult lets only the first move complete the task; later events are
                // ignored until the handler is removed.
                tcs.TrySetResult(e.ItemIndex == tierToScrollTo);
            }
            this.battlePassEventFlashListAux.MoveCompleted += HandleMove;
            await t;
            // Unsubscribes after the first move so the local handler does not stay attached to the
            // list.
            this.battlePassEventFlashListAux.MoveCompleted -= HandleMove;
            
            await Task.Delay(delay);
            FindFirstClaimButton();
            
            foreach (DisplayObject d in this.scrollArea.Content.children)
            {
                if (d is BattlePassTier bpt)
                {
                    BattlePassButton button = bpt.transform.gameObject.GetComponentInChildren<BattlePassButton>();
                    if (button != null)
                    {
                        BattlePass.RewardType buttonRewardType = button.m_battlePassTier == 1 ? RewardType.Free : RewardType.Premium;

                        if (((buttonRewardType == this.categoryOfFirstClaimableReward && bpt.TierNumber <= this.tierOfFirstClaimableReward) || bpt.TierNumber < tierOfFirstClaimableReward) && !this.IsTierActivated(bpt.TierNumber))
                            this.ActivateTier(d, bpt.TierNumber);
                    }
                }
            }

            // Started through CoroutineManager rather than awaited, so this method ends as soon as
            // the coroutine is scheduled.
            CoroutineManager.RunCoroutine(AnimateProgressBar(tierToScrollTo, true));
        }
        
        /// <summary>
        /// Resets the shared fields to Unknown and 100 first, so a scan that finds nothing leaves
        /// those sentinels in place.
        /// </summary>
        void FindFirstClaimButton()
        {
            this.categoryOfFirstClaimableReward = RewardType.Unknown;
            this.tierOfFirstClaimableReward = 100;

            foreach (DisplayObject child in this.scrollArea.Content.children)
            {
                if (child is BattlePassTier bpt)
                {
                    // A current tier without a BattlePassButton child is passed over and the scan
                    // moves to the next child; the first match ends the loop.
                    if (bpt.IsCurrentTier) 
                    {
                        BattlePassButton claimButton = bpt.transform.gameObject.GetComponentInChildren<BattlePassButton>();
                        if (claimButton != null)
                        {
                            // The button receives a ClaimBattlePassInfo pointing back to this
                            // screen, with an empty conflict list.
                            claimButton.info = new ClaimBattlePassInfo
                            {
                                screen = this,
                                conflictsWith = new List<ControlsInfo>()
                            };

                            this.categoryOfFirstClaimableReward =
                                claimButton.m_battlePassTier == 1 ? RewardType.Free : RewardType.Premium;
                            this.tierOfFirstClaimableReward = bpt.TierNumber;

                            break;
                        }
                    }
                }
            }
        }

        private void StartShowAnimation()
        {
        }

        void BtnInfo_TouchTap(object sender, TouchEventArgs touchEvent)
        {
            BattlePassInfo nextScreen = UIManager.Instance.CreateScreen<BattlePassInfo>();
            UIManager.Instance.ShowScreen(nextScreen, false);
        }

        void BtnClose_TouchTap(object sender, TouchEventArgs touchEvent)
        {
            UIManager.Instance.GoBack(false);
        }

        void StartHideAnimation()
        {
        }

        void PlayMilestoneCompleteSfx()
        {
        }

        private void BattlePass_EnterFrame(object sender, EventArgs e)
        {
        }

        /// <summary>
        /// Acknowledges the last seen tier, reports the popup category to SpecialOfferManager and
        /// notifies GameView, then cancels any pending token and runs the base cleanup last.
        /// </summary>
        protected override void OnRemovedFromStage(object sender, EventArgs e)
        {
            BattlePassDataProvider.Instance.AcknowledgeLastSeenTier();
            GameSingleton<SpecialOfferManager>.Instance.PopupDisplayed(PopupCategory.BATTLE_PASS, false);
            GameSingleton<GameView>.Instance.OnBattlePassViewClosed();
            this.cts?.Cancel();
            base.OnRemovedFromStage(sender, e);
        }

        public class Redirection : UserInterface.Redirections.Redirection
        {
            /// <summary>
            /// Stays false when the parameterless constructor is used.
            /// </summary>
            public bool JustPurchased { get; private set; }

            public Redirection() : base() { }

            public Redirection(bool justPurchased) : this()
            {
                JustPurchased = justPurchased;
            }
        }

        /// <summary>
        /// Unknown marks that FindFirstClaimButton has not found a claim button.
        /// </summary>
        private enum RewardType
        {
            Unknown = 0,
            Free = 1,
            Premium = 2,
        }
    }
}
