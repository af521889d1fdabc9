/*
 * Runs the lottery wheel screen. On add it spawns the wheel view, builds 36 lamps around it,
 * subscribes to the reward giver, video availability and wheel taps, uses up one trial if any
 * remain, and enters the Idle state. OnFocusIn moves it to Viewing when the screen is not yet
 * visible. The state decides whether the description, fetch text, watch button and close button
 * show, and the lamps blink on their own through a countdown run on every update. Spin updates
 * pass a winning segment to SpinWheel with the shared cancellation tokens, and a delivered reward
 * closes the screen after a delay if the close button is visible.
 */
using Game.Ads;
using Game.DataTables;
using Game.Inventories;
using Game.Lottery;
using Game.Lottery.Data;
using Game.Online;
using Game.Rewards;
using Ixtarex.Aspects;
using Ixtarex;
using Ixtarex.CaptainPlanet;
using Ixtarex.Engine;
using Ixtarex.Engine.UI.Controls;
using Ixtarex.Engine.UI.Flash.Display;
using Ixtarex.Engine.UI.Flash.Events;
using Ixtarex.Engine.UI.Flash.Text;
using Manhattan;
using System;
using Ixtarex.Logs;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using UserInterface.Components;
using UserInterface.MovieClips;
using UserInterface.Utils;
using Ixtarex.Engine.UI.Animation;

namespace UserInterface.Screens
{
    [Ixtarex.Aspects.FastAccess]
    public partial class LotteryWheel : UIMenu, IFastAccess
    {
        /// <summary>
        /// 36 segments of 10 degrees each cover the full 360 degrees, and lamp i sits at angle i *
        /// 10.
        /// </summary>
        private const int numSegments = 36;
        private const int degreesInSegment = 10;
        /// <summary>
        /// Distance of every lamp from the wheel's center, and the wedge radius used in DrawWedge.
        /// </summary>
        private const float radius = 440f;
        private const string turntableName = "turntable";
        private const string adsCategory = "Ads";

        /// <summary>
        /// Shared by every SpinWheel call made from OnLotteryWheelSpinUpdate.
        /// </summary>
        private readonly CancellationTokenSource cancellationTokenSource = new CancellationTokenSource();
        private readonly TweenCancellationToken tweenCancellationToken = new TweenCancellationToken();

        public TemplateBg bg;
        public MovieClip wheel;
        public Textfield textDesc;
        public Textfield textFetch;
        public Godray godray;
        public UIButton btnWatch;
        public UIButton btnClose;

        private Inventory inventory;
        private LotteryRewardGiver lotteryRewardGiver;
        private TransactionHandler transactionHandler;

        private IReadOnlyList<LotterySegment> segments = null;

        /// <summary>
        /// Idle shows the UI, while Viewing and Fetching hide it. Only Viewing shows the
        /// description and can show the watch button, and only Fetching shows the fetch text.
        /// </summary>
        enum State
        {
            Idle,
            Viewing,
            Fetching
        }
        private State state = State.Idle;

        private Sprite lampContainer;
        private List<LotteryWheelLamp> lotteryWheelLamps;
        private Sprite turntable;

        /// <summary>
        /// Read by LampAnimation to size the wait at lamp 0, and by RewardDelivered, where each
        /// unit shortens the close delay by 1500 ms.
        /// </summary>
        private int LampProgram = 5;
        /// <summary>
        /// The lamp that LampAnimation toggles next. NormalizeLampIndex wraps it to 0 after the
        /// last lamp.
        /// </summary>
        private int CurrentLampIndex = 0;
        private float previousRotation = 0.0f;

        // Delay for Lamp animation = num of repaints between lights are switched,
        // decrements every repaint, it's set randomly
        private int LampAnimationDelay = 72;

        // Range of lamps lit at start
        private int firstLight = 49;
        /// <summary>
        /// Inclusive upper end of the range. CreateLamps logs any index outside 0 to 35 instead of
        /// lighting it.
        /// </summary>
        private int lastLight = 57;

        protected override void OnAddedToStage(System.Object sender, EventArgs e)
        {
            base.OnAddedToStage(sender, e);

            btnClose.TouchTap += BtnClose_TouchTap;

            transactionHandler = Services.Get<TransactionHandler>();
            inventory = Services.Get<Inventory>();
            var pageManager = Services.Get<PageManager>();

            var videoAdsController = Services.Get<VideoAdsController>();

            // Hidden until ShowHideUI's delayed callback fades it back in.
            btnClose.Visible = false;

            // Creates and keeps a reference to the lotteryRewardGiver
            var bgmManager = Services.Get<BgmManager>();
            // The reward giver is told whether the music is in its Sokoban state.
            var underground = bgmManager.State == BgmStateEnum.Sokoban;
            lotteryRewardGiver = new LotteryRewardGiver(underground);
            lotteryRewardGiver.OnLotteryWheelSpinUpdate += OnLotteryWheelSpinUpdate;

            CheckConnectionstatus();

            //Lottery wheel main entities

            var mayWatchVideo = Services.Get<IAppStatic>().AppStatus.mayWatchVideo;

            // Replaces the wheel field with a newly spawned view under the old wheel's transform.
            // CreateLamps and the turntable lookup must run after this so they search the new
            // view.
            wheel = (MovieClip)EntityDefOf.LotteryWheel.Spawn(wheel.Transform).View;
            CreateLamps();
            turntable = wheel.GetChildByName<Sprite>(turntableName);

            // Swaps textDesc to the font registered for its current font at its current text size.
            textDesc.font = Config.Fonts.FontInformations[textDesc.font].SetSize(textDesc.textFormat.size).FontName;

            btnWatch.Visible = false;
            btnWatch.enable = mayWatchVideo;
            // Checks mayWatchVideo again at tap time, since it may have changed after the button
            // was enabled.
            btnWatch.TouchTap += (o, args) =>
            {
                if (Services.Get<IAppStatic>().AppStatus.mayWatchVideo)
                {
                    ShowHideUI(false);
                    videoAdsController.ShowRewardedVideo(adsCategory, false);
                }
            };

            // UpdateState hides btnWatch, and because the state is Idle, UpdateBtnWatch keeps it
            // hidden.
            state = State.Idle;
            UpdateState();

            // Opening the screen uses up one trial when any remain. BtnClose_TouchTap gives it
            // back if the screen is closed while Viewing.
            if (inventory.TrialCount > 0)
            {
                inventory.TrialCount -= 1;
            }

            wheel.AddEventListener(MouseEvent.TOUCH_TAP, LotteryWheel_TouchTap);

            var btnLottery = pageManager.CurrentPage.FindChild<UIButton>("btn_lottery");
            // With no video allowed and no trials left, the lottery button is disabled and drawn
            // at half opacity.
            btnLottery.enable = (mayWatchVideo || inventory.TrialCount > 0);
            btnLottery.alpha = btnLottery.enable ? 1 : 0.5f;

            Services.Get<VideoAdsController>().OnVideoAvailabilityChanged += UpdateVideoAvailability;

            lotteryRewardGiver.OnRewardDelivered += RewardDelivered;
        }

        private void SetState(State state)
        {
            this.state = state;
            UpdateState();
        }

        /// <summary>
        /// Each case hides btnWatch first. UpdateBtnWatch, called after the switch, is the only
        /// step here that can show it again, so the order of calls matters.
        /// </summary>
        private void UpdateState()
        {
            switch(state)
            {
                case State.Idle:
                    ShowHideUI(true);
                    btnWatch.Visible = false;
                    break;
                case State.Viewing:
                    ShowHideUI(false);
                    btnWatch.Visible = false;
                    break;
                case State.Fetching:
                    ShowHideUI(false);
                    btnWatch.Visible = false;
                    break;
            }
            UpdateTextDesc();
            UpdateBtnWatch();
            UpdateTextFetch();
        }

        private void UpdateTextDesc()
        {
            var visibility = state == State.Viewing;
            textDesc.Visible = visibility;
        }

        private void UpdateBtnWatch()
        {
            var videoAdsController = Services.Get<VideoAdsController>();
            // All three must hold: the Viewing state, Notch.hasNotch, and a rewarded video ready
            // in the Ads category.
            var visibility = state == State.Viewing && Notch.hasNotch  && videoAdsController.IsRewardedVideoAvailable(adsCategory);
            btnWatch.Visible = visibility;
        }

        private void UpdateTextFetch()
        {
            var visibility = state == State.Fetching;
            textFetch.Visible = visibility;
        }

        /// <summary>
        /// Login is started and not awaited by any caller. Any exception is caught and dropped, so
        /// none escapes this async void method.
        /// </summary>
        private async void CheckConnectionstatus()
        {
            var component = new Game.Online.EasyOnlineComponent();
            try 
            {
                await component.Login(true);
            }
            catch (Exception)
            {
            }
        }

        protected override void OnRemovedFromStage(object sender, EventArgs e)
        {
            base.OnRemovedFromStage(sender, e);

            btnClose.TouchTap -= BtnClose_TouchTap;

            wheel.RemoveEventListener(MouseEvent.TOUCH_TAP, LotteryWheel_TouchTap);


            // Removed so that availability changes after the screen leaves the stage no longer
            // update btnWatch.
            Services.Get<VideoAdsController>().OnVideoAvailabilityChanged -= UpdateVideoAvailability;

            lotteryRewardGiver.OnRewardDelivered -= RewardDelivered;
        }

        private void UpdateVideoAvailability(System.Object sender, VideoAvailabilityChangedEventArgs args)
        {
            // Only rewarded-video changes in the Ads category refresh the button.
            if (args.adType == AdType.Rewarded && args.category == adsCategory)
            {
                UpdateBtnWatch();
            }
        }

        private void RewardDelivered(System.Object sender, EventArgs args)
        {
            // With LampProgram 5 this is BackCloseDelayMs minus 7500 minus 7100, that is
            // BackCloseDelayMs - 14600 ms. A BackCloseDelayMs of 20000 gives 5400 ms, passed to
            // Delay as 5.4 seconds.
            var closeDelay = FeatureConfig.BackCloseDelayMs - LampProgram * 1500 - 7100;
            Services.Delay(closeDelay / 1000f, () =>
            {
                // The close happens only if the close button has been shown by then.
                if (btnClose.visibility)
                {
                    StageEx.DispatchEvent(new UserInterface.Screens.EventClosed());
                }
            });
        }

        private void CreateLamps()
        {
            var lampContainer = wheel.GetChildByName<Sprite>("Lamps");
            var lampMask = wheel.GetChildByName<Sprite>("lamps_mask");
            lotteryWheelLamps = new List<LotteryWheelLamp>();

            // Creating Lamps, all are lightoff
            for (int i = 0; i < numSegments; i++)
            {
                // Single digits get a leading zero: i = 7 gives lamp_07 and i = 12 gives lamp_12.
                var suffix = "" + i;
                if (i < 10)
                {
                    suffix = '0' + suffix;
                }

                var lampView = (PlayerView)EntityDefOf.LotteryWheelLamp.Spawn(lampContainer.Transform).View;
                lampView.PlayAnimation("lightoff", true); // load animations, setup viewPlayer

                lampView.name = string.Format("lamp_{0}", suffix);

                float angle = i * degreesInSegment;
                // x is random between 0 and radius, and y is chosen so that x² + y² = radius²,
                // which puts the point on the 440 circle with y not negative before it is rotated.
                // For x = 264, y = sqrt(193600 - 69696) = 352.
                var x = Services.Get<IRandomProvider>().RandomBetween(0, radius);
                var y = Mathf.Sqrt(radius * radius - x * x);
                lampView.position = new Vector2(x, y).RotateBy(angle);

                lampView.mask = lampMask;
                lotteryWheelLamps.Add(new LotteryWheelLamp(lampView));
            }

            turntable = wheel.GetChildByName<Sprite>(turntableName);

            // Show lights 49-57 according to the Wireframe: counterclockwise, from 49 to 57
            for (int i = firstLight; i <= lastLight; i++)
            {
                // An index outside 0 to 35 would overrun lotteryWheelLamps, so it is logged and
                // skipped.
                if (i < numSegments && i >= 0)
                {
                    lotteryWheelLamps[i].ViewPlayer.PlayAnimation("lighton", true);
                    lotteryWheelLamps[i].IsOn = true;
                }
                else // Error case 
                {
                    Log.Info(" Lamp " + i + ", not shown!");
                }
            };

            // The first blink waits for a count drawn from Range(1000, 4000). LampAnimation runs
            // on each Common.UPDATE event of the wheel and counts that wait down.
            LampAnimationDelay = Services.Get<IRandomProvider>().Range(1000, 4000);
            wheel.AddEventListener(Common.UPDATE, LampAnimation);

        }

        private void ShowHideUI(bool show)
        {
            var backView = TopMenu.FindChildByName("Back") as DisplayObject;
            // Used as the fade-out callback, so the back view is hidden only after its fade to 0
            // ends.
            Action hide = () => backView.visibility = false;

            if (show)
            {
                var btnLottery = Services.Get<PageManager>().CurrentPage.FindChild<UIButton>("btn_lottery");
                var general = btnLottery.FindChild<Sprite>("general");
                general.visibility = true;
                var andless = btnLottery.FindChild<Sprite>("andless");
                andless.visibility = false;

                // The close and back controls fade in after BackCloseDelayMs. Close is enabled
                // only if the state is Viewing when that delay ends, not when it was scheduled.
                var timeOut = FeatureConfig.BackCloseDelayMs;
                Services.Delay(timeOut / 1000f, () =>
                {
                    btnClose.enable = state == State.Viewing;
                    btnClose.fadeTo(1f, 0.25f);
                    backView.fadeTo(1f, 0.25f);
                    btnClose.visibility = true;
                });
            }
            else
            {
                btnClose.enable = false;
                btnClose.Visible = false;

                backView.fadeTo(0f, 0.25f, hide);
            }
        }

        private void LotteryWheel_TouchTap(object sender, TouchEventArgs touchEvent)
        {
            // Taps count only while the reward giver reports its lottery update as on.
            if (lotteryRewardGiver.LotteryUpdateOn)
            {
                lotteryRewardGiver.NumTouches += 1;
            }
        }

        private void OnLotteryWheelSpinUpdate(object obj)
        {
            // obj must be a boxed int. Zero and negative values do not spin the wheel.
            var winnerSegment = (int)obj;
            if (winnerSegment > 0)
            {
                SpinWheel(winnerSegment, cancellationTokenSource.Token, tweenCancellationToken);
            }
        }

        private void DrawCircle()
        {
        }

        private void RotateRewardMcs()
        {

        }

        // Draw a pizza slice
        private void DrawWedge(Graphics graphics, int startDegree, int sizeInDegrees)
        {
            const float DEG2RAD = (float)(Math.PI / 180.0);
            float r = radius;
            int segments = 80;
            // sizeInDegrees is multiplied by degreesInSegment, so a value of 3 gives 30 degrees
            // split into 80 steps of 0.375 degrees. startDegree is used unscaled.
            float angle = sizeInDegrees * degreesInSegment * DEG2RAD / segments;
            // The wedge starts at the center, runs out to the start edge, then follows 80 chords
            // along the arc.
            graphics.MoveTo(0, 0);
            graphics.LineTo(
                Mathf.Cos(startDegree * DEG2RAD) * r,
                Mathf.Sin(startDegree * DEG2RAD) * r);
            for (int segment = 1; segment <= segments; ++segment)
            {
                float segAngle = angle * segment + startDegree * DEG2RAD;
                graphics.LineTo(
                    Mathf.Cos(segAngle) * r,
                    Mathf.Sin(segAngle) * r);
            }
        }

        private void LampAnimation(object sender, EventArgs e)
        {
            bool LampAnimationFrameDone = CurrentLampIndex == 0 ? false : true;   // 0 is a hack, no animation for Lamp 0 needed
            int EvanCounter = LampProgram;
            // Counts down one update at a time, and nothing changes until the wait reaches zero.
            if (LampAnimationDelay > 0)
            {
                LampAnimationDelay--;
                return;
            }
            if (LampAnimationDelay <= 0)
            {
                if (LampAnimationFrameDone == false)
                {
                    // At lamp 0 with an odd LampProgram, the wait is reset to 25 * (LampProgram +
                    // 1), which is 150 updates for 5.
                    if (EvanCounter % 2 != 0)
                    {
                        LampAnimationDelay = 25 * (EvanCounter + 1);  // max: 200 for 8, min 25 for 1
                    }
                    LampAnimationFrameDone = true;
                }
                // If the wait is still zero or less here, the current lamp flips between lighton
                // and lightoff, a new random wait is drawn and the index moves on.
                if (LampAnimationDelay <= 0)
                {
                    if (lotteryWheelLamps[CurrentLampIndex].IsOn == false)
                    {
                        lotteryWheelLamps[CurrentLampIndex].ViewPlayer.PlayAnimation("lighton", true);
                        lotteryWheelLamps[CurrentLampIndex].IsOn = true;
                    }
                    else
                    {
                        lotteryWheelLamps[CurrentLampIndex].ViewPlayer.PlayAnimation("lightoff", true);
                        lotteryWheelLamps[CurrentLampIndex].IsOn = false;
                    }
                    LampAnimationDelay = Services.Get<IRandomProvider>().Range(1000, 4000);
                    ++CurrentLampIndex;
                    NormalizeLampIndex();
                }
            }
        }

        /// <summary>
        /// When the index passes the last lamp it returns to 0. If every lamp is off at that point,
        /// all 36 are turned on again.
        /// </summary>
        private void NormalizeLampIndex()
        {
            if (CurrentLampIndex < numSegments)
            {
                return;
            }
            CurrentLampIndex = 0;

            for (int i = 0; i < numSegments; i++)
            {
                if (lotteryWheelLamps[i].IsOn == true)
                {
                    return;
                }
            }
            // all lights turned off
            foreach (var lotteryWheelLamp in lotteryWheelLamps)
            {
                lotteryWheelLamp.ViewPlayer.PlayAnimation("lighton", true);
                lotteryWheelLamp.IsOn = true;
            }
        }

        private void BtnClose_TouchTap(object sender, TouchEventArgs touchEvent)
        {
            // Dispatched through StageEx, as in RewardDelivered, rather than on this screen.
            StageEx.DispatchEvent(new UserInterface.Screens.EventClosed());

            if (state == State.Viewing)
            {
                inventory.TrialCount += 1;
            }
        }

        public override void OnFocusIn(ViewsStackActionArgs<Menu> actionArgs)
        {
            // Runs only while the screen is hidden, so focusing it again while it is shown does
            // not replay the theme or reset the state.
            if (this.visibility == false)
            {
                base.OnFocusIn(actionArgs);
                SetState(State.Viewing);
                Services.GameAudio.PlaySound("wheel_theme");
            }
        }

        public override InteractiveObject BackKeyHandler
        {
            get
            {
                UIButton backButton;

                // While Viewing, the back key acts on btnClose. Otherwise the base handler is used
                // only if it is a UIButton, since the as cast gives null for anything else.
                if (state == State.Viewing)
                {
                    backButton = btnClose;
                }
                else
                {
                    backButton = base.BackKeyHandler as UIButton;
                }

                return backButton;
            }
        }
        void IFastAccess.SetFastValue(int token, int level, object value)
        {
        }
    }
}
