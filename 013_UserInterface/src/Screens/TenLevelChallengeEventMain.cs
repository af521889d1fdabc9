/*
 * Drives the ten-level challenge event screen, which shows the player's current level line, the
 * chest rewards along the line, a countdown timer and the piano artwork for the next level. The
 * constructor blocks all input and can advance the event to its next line. OnAddedToStage then
 * either redirects away or builds the view and turns input back on. A timer subscription refreshes
 * the piano and the start button once time runs out. The start button opens the campaign map at
 * the next challenge level, and the state flags set along the way decide which chests stay
 * visible.
 */
using System;
using System.Linq;
using System.Reactive.Linq;
using Game.Collections;
using Game.Components;
using Game.Components.CampaignMap;
using Game.Levels;
using Game.Scripts.TenLevelChallengePianoFeature;
using Game.SocialEvents.ConcreteEvents.TenLevelChallengeEvent;
using Game.SocialEvents.ConcreteEvents.TenLevelChallengeEvent.ProgressBar;
using Game.SocialEvents.Rewarding;
using Game.Utils;
using Ixtarex.Engine;
using Ixtarex.Engine.UI.Animation;
using Ixtarex.Engine.UI.Flash.Display;
using Ixtarex.Engine.UI.Flash.Text;
using Game.Rewards;
using Game.SocialEvents;
using System.Collections.Generic;
using Ixtarex.Engine.UI.Flash;
using UserInterface.Components;
using UserInterface.MainMenuCommands;
using UserInterface.MovieClips;
using UserInterface.Redirections;
using static Game.Audio.MusicManager;
using Ixtarex.Engine.UI.Flash.Geom;

namespace UserInterface.Screens
{
    public partial class TenLevelChallengeEventMain : UIMenu
    {
        #region Redirection
        public class Redirection : Redirections.Redirection
        {
        }
        #endregion

        #region Components
        public UIButton btnInfo;
        public MovieClip bgRender;
        public MovieClip progressRender;
        public TopbarSlotLife topbarEventLife;
        public TopbarSlotSC topbarSC;
        public UITimer timer;
        public UIButton btnHome;
        public UIButton btnStart;
        public Textfield textLevel_0;
        public Textfield textLevel_1;
        public Textfield textLevel_2;
        #endregion

        #region Fields
        /// <summary>
        /// The event this screen shows. It is used for the remaining time, the level lines, the
        /// claimed score, the rewards and the piano lookups.
        /// </summary>
        private readonly TenLevelChallengeEvent tenLevelChallengeEvent;
        /// <summary>
        /// Holds the timer-tick subscription, which is disposed when the screen leaves the stage.
        /// </summary>
        private readonly System.Reactive.Disposables.CompositeDisposable disposables;

        private ChestContentTooltipBubble chestContentTooltipBubble;
        private GameObject rewardsObject;
        private ScoreController scoreController;
        private MilestoneController milestoneController;

        private ITenLevelChallengePianoController piano;
        #endregion

        #region Dependency

        private LevelManager LevelManager => DependencyResolver.Current.GetService<LevelManager>();

        private TimeManager TimeManager => DependencyResolver.Current.GetService<TimeManager>();
        #endregion

        #region Data

        /// <summary>
        /// Flags combined with |= as the screen progresses. Hide makes every chest visible in
        /// SetChestsHitzonePosition.
        /// </summary>
        private TenLevelChallengeState state;

        private TimeSpan RemainingTime => tenLevelChallengeEvent.RemainingTime;

        /// <summary>
        /// Picks the event line whose Level equals the highest level reached in the
        /// TenLevelChallenge level line. It is null when no line matches.
        /// </summary>
        private LevelLine LevelLine => tenLevelChallengeEvent.Lines.FirstOrDefault(it => it.Level == LevelManager.GetHighestLevelInLine(Game.Levels.LevelLine.TenLevelChallenge));

        /// <summary>
        /// When LevelLine is null, the level argument is null as well, because the lifted + 1
        /// propagates the null.
        /// </summary>
        private bool HasNextLevel
            => LevelManager.GetLevel(LevelLine?.Level + 1, Game.Levels.LevelLine.TenLevelChallenge) != null;

        private int ClaimedScore => (int)tenLevelChallengeEvent.ClaimedScore;

        private MilestoneRewarding Rewarding => tenLevelChallengeEvent.Rewarding;
        #endregion

        #region Commands
        private RedirectToTenLevelChallengeEventMainCommand redirectCommand;
        #endregion

        #region Constructor
        public TenLevelChallengeEventMain(
            TenLevelChallengeEvent tenLevelChallengeEvent,
            RedirectToTenLevelChallengeEventMainCommand redirectCommand)
        {
            this.tenLevelChallengeEvent = tenLevelChallengeEvent;
            // Input stays blocked until OnAddedToStage reaches EnableAllInput at the end of its
            // normal path.
            Pixie.DisableAllInput();
            this.redirectCommand = redirectCommand;

            this.disposables = new System.Reactive.Disposables.CompositeDisposable();

            this.btnInfo.TouchTap += BtnInfo_TouchTap;

            this.AddedToStage += OnAddedToStage;
            this.RemovedFromStage += OnRemovedFromStage;

            // With no line matching the highest level, the next-line use case is run before the
            // screen is shown.
            if (this.LevelLine == null)
                this.tenLevelChallengeEvent.GetNextLineUseCase().Execute();
        }

        protected override async void OnAddedToStage(object sender, EventArgs e)
        {
            // A mastered line skips the whole screen setup and sends the player to the go-on
            // screen instead.
            if (this.LevelLine?.State == Game.Levels.LevelState.Mastered)
            {
                using (Pixie.DisableInput())
                {
                    await this.redirectCommand?.Execute(
                        new Redirection()
                        {
                            Layout = Screen.TenLevelChallengeGoOnAppScreen
                        });
                }

                return;
            }


            // Because && binds tighter than ||, this runs when time remains and a line exists, or
            // whenever there is no next level.
            if (this.RemainingTime.Ticks > 0
                && this.LevelLine != null
                || !this.HasNextLevel)
            {
                this.UpdatePianoCompleted();
            }

            this.UpdateStartButton();

            // An event that is not active, with a line that is not mastered, closes the screen
            // through the home handler. The null event args mean no click sound plays.
            if (!(this.tenLevelChallengeEvent?.Status == EventStatus.Active) && this.LevelLine?.State != LevelState.Mastered)
            {
                this.BtnHome_TouchTap(this, null);
                return;
            }

            this.InitChests();
            this.InitBackground();
            this.UpdatePianoCompleted();

            this.btnStart.TouchTap += BtnStart_TouchTap;
            this.btnHome.TouchTap += BtnHome_TouchTap;

            // The timer counts down from the event's remaining time, and each tick is forwarded to
            // UpdateTimer through the subscription below.
            this.timer.Run(this.RemainingTime);

            this.disposables.Add(Observable
                .FromEventPattern<TimerTickEventArgs>(this.timer, nameof(timer.TimerTick))
                .Do(it => UpdateTimer(it.EventArgs.TimeRemaining))
                .Subscribe());

            Pixie.EnableAllInput();
        }

        protected override void OnRemovedFromStage(object sender, EventArgs e)
        {
            Game.Logs.LogManager.Main.Log(new TenLevelChallengeEventScreenClosed());
            this.disposables.Dispose();
            this.btnStart.TouchTap -= BtnStart_TouchTap;
            this.btnHome.TouchTap -= BtnHome_TouchTap;
        }

        /// <summary>
        /// Keeps the level labels centred on their anchors and redraws the progress bar after a
        /// size change.
        /// </summary>
        protected override void OnResize(object sender, EventArgs e)
        {
            this.SetLabelPositions();
            scoreController.UpdateProgressBar();
        }

        private void SetLabelPositions()
        {
            foreach (var textfield in this.Levels())
            {
                // Related objects are found by name. For textLevel_0, the hit zone is hzLevel_0
                // and the anchor is anchorLevel_0.
                var hitZone = this.GetDescendant<BdaeDisplay>($"{textfield.name.Replace("text", "hz")}");
                var anchor = this.GetDescendant<GameObject>($"{textfield.name.Replace("text", "anchor")}");
                this.SetLabelPosition(textfield, hitZone, anchor);
            }
        }

        private void SetLabelPosition(Textfield textfield, BdaeDisplay bdaeDisplay, GameObject anchor)
        {
            var pos = new Point(anchor.x, anchor.y);

            // Centres the label on the anchor point. For example, an anchor at (200, 100) with an
            // 80×20 label gives x = 160 and y = 90.
            textfield.x =  (int) (pos.x - textfield.width  / 2);
            textfield.y =  (int) (pos.y - textfield.height / 2);
        }

        private void UpdateTimer(TimeSpan remainingTime)
        {
            // Only an expired countdown triggers work here: the piano is refreshed for the
            // finished state and the start button is disabled.
            if (remainingTime.Ticks <= 0)
            {
                UpdatePianoCompleted();
                UpdateStartButton();
            }
        }

        #endregion

        #region Handlers

        private async void BtnInfo_TouchTap(object sender, TouchEventArgs touchEvent)
        {
            using (Pixie.DisableInput())
            {
                MusicManager.Instance.PlayFXSound(this, "CLICK_MENU");

                await this.redirectCommand?.Execute(
                    new Redirection
                    {
                        Layout = Screen.TenLevelChallengeIntroScreen
                    });
            }
        }

        private void InitBackground()
        {
            // Alternates the background by level parity. Level 7 shows frame 1, and level 4 shows
            // frame 0.
            this.bgRender.SetCurrentFrame(this.LevelManager.CurrentLevel.Level % 2);
        }

        private void BtnHome_TouchTap(object sender, TouchEventArgs touchEvent)
        {
            // A null touchEvent marks a call made from code rather than a tap, so the click sound
            // is skipped.
            if (touchEvent != null) { MusicManager.Instance.PlayFXSound(this, "CLICK_MENU"); }

            this.redirectCommand?.Execute();
        }

        private void Close()
        {
            this.BtnHome_TouchTap(this, null);
        }

        /// <summary>
        /// Colours each level label by the size of its chest, then places the chest hit zones next
        /// to the labels.
        /// </summary>
        private void InitChests()
        {
            FormatLevelLabels(this, null);
            void FormatLevelLabels(object sender, EventArgs e)
            {
                foreach (var textfield in this.Levels())
                {
                    // Each label's text must parse as an integer level, or int.Parse throws.
                    int level = int.Parse(textfield.text);

                    ChestSize chestSize = GetChestSize(level);

                    // Big chests get the first colour, Medium chests the second, and all other
                    // sizes the third. The label text is centred.
                    textfield.SetTextFormat(new TextFormat
                    {
                        Bold = true,
                        color = chestSize.HasFlag(ChestSize.Big) ? 
                            0xC4A501 : chestSize.HasFlag(ChestSize.Medium) ? 
                                0x0373b8 : 0x800000,
                        Align = TextFormatAlign.CENTER
                    });
                }
                this.SetChestsHitzonePosition();
            }
        }

        private void SetChestsHitzonePosition()
        {
            // Each chest hit zone is matched to its label by swapping hz for text in its name.
            foreach (BdaeDisplay iconChest in this.Chests())
            {
                var textfield = this.GetDescendant<Textfield>($"{iconChest.name.Replace("hz", "text")}");
                var level = int.Parse(textfield.text);
                
                iconChest.x = textfield.x;
                iconChest.y = textfield.y - 1;
                iconChest.alpha = 1;
                // && binds tighter than ||. A chest shows when the state has Hide, or when a
                // reward exists and the chest's level is at least the claimed score. Otherwise it
                // is hidden.
                iconChest.Visible = this.state.HasFlag(TenLevelChallengeState.Hide) || Rewarding.Reward != null && int.Parse(textfield.text) >= ClaimedScore ? ObjectVisibility.Visible : ObjectVisibility.Invisible;

                // Chooses which sprite to show from the chest size: Chest_Big, Chest_Medium or
                // Chest_Small.
                string spriteName = this.GetChestSize(int.Parse(textfield.text)).HasFlag(ChestSize.Big) ? "Chest_Big": this.GetChestSize(int.Parse(textfield.text)).HasFlag(ChestSize.Medium) ? "Chest_Medium" : "Chest_Small";
                foreach (Sprite sprite in iconChest.Descendants<Sprite>())
                {
                    // The GoldenLight sprite keeps whatever visibility it already has. Every other
                    // sprite is shown only if it matches the chosen chest name.
                    if (sprite.Name == "GoldenLight")
                        continue;

                    if (sprite.Name != spriteName)
                    {
                        sprite.Visible = ObjectVisibility.Invisible;
                        continue;
                    }
            
                    sprite.Visible = ObjectVisibility.Visible;
                }
                
                iconChest.TouchTap += IconChest_TouchTap;
            }
        }

        /// <summary>
        /// Opens a tooltip bubble over the tapped chest that describes its reward.
        /// </summary>
        private void IconChest_TouchTap(object sender, TouchEventArgs touchEvent)
        {
            using (Pixie.DisableInput())
            {
                MusicManager.Instance.PlayFXSound(this, "CLICK_BUTTON");

                var touched = (BdaeDisplay)sender;

                var textfield = this.GetDescendant<Textfield>($"{touched.name.Replace("hz", "text")}");

                var anchor = this.GetDescendant<GameObject>($"{textfield.name.Replace("text", "anchor")}");

                this.chestContentTooltipBubble = new ChestContentTooltipBubble();

                var chestSize = GetChestSize(int.Parse(textfield.text));

                if (chestSize == ChestSize.Big)
                {
                    // A big chest at or above the claimed score describes the second reward entry.
                    // Below that score, it shows the localized completion text.
                    if (int.Parse(textfield.text) >= this.ClaimedScore)
                        chestContentTooltipBubble.ChestTooltipLabelText.htmlText = TenLevelChallengeEvent.ChestLabelText(Rewarding.ElementAtOrDefault(1)?.Reward);
                    else
                        chestContentTooltipBubble.ChestTooltipLabelText.htmlText = I18n.getInstance().GetLocalizedString(LocalizedString.TEN_LEVEL_CHALLENGE_COMPLETE);
                }
                else
                {
                    MusicManager.Instance.PlaneHit(this);
                    // Chests that are not big always describe the first reward entry.
                    chestContentTooltipBubble.ChestTooltipLabelText.htmlText = TenLevelChallengeEvent.ChestLabelText(Rewarding.ElementAtOrDefault(0)?.Reward);
                }

                // The bubble is placed around the label's anchor rectangle, inflated by 150 on
                // each axis.
                chestContentTooltipBubble.SurroundingRectangle = anchor.SurroundingRectangle.Inflated(new Vector2(150, 150));
                chestContentTooltipBubble.TouchTap += ChestContentTooltipBubble_TouchTap;

                this.AddChild(chestContentTooltipBubble);
                chestContentTooltipBubble.BubbleShow();
            }
        }

        private void ChestContentTooltipBubble_TouchTap(object sender, TouchEventArgs touchEvent)
        {
            MusicManager.Instance.PlayFXSound(this, "CLICK_BUTTON");
            this.RemoveChild(this.chestContentTooltipBubble);
            // The field is cleared so that the next chest tap starts a fresh bubble.
            this.chestContentTooltipBubble = null;
        }

        private async void BtnStart_TouchTap(object sender, TouchEventArgs touchEvent)
        {
            // Gives the next level to play. A line at level 3 gives 4, and with no line it gives
            // 1.
            var level = this.LevelLine?.Level + 1 ?? 1;

            if (level > tenLevelChallengeEvent.MaxLevel)
                return;

            using (Pixie.DisableInput())
            {
                MusicManager.Instance.PlayFXSound(this, "CLICK_MENU");

                // Go means another level follows. Hide is set when this is the last level, and
                // that flag makes every chest show.
                this.state = this.HasNextLevel ?
                    TenLevelChallengeState.Go :
                    TenLevelChallengeState.Hide;

                var pianoCanvas = this.GetDescendant<MovieClip>("mc_icon_paint").GetChild("piano");

                var pedestal = piano.Layout.SelectedItem.ElementAtOrDefault(piano.Layout.SelectedCellIndex);
                var pianoNumber = pedestal.PianoNumber;
                var pianoColor = pedestal.PianoColor.ToString().ToLower();

                // Builds the piano frame name from the selected pedestal. For example, piano 2 in
                // Red at level 4 gives "2_red_4".
                var desiredFrameName = $"{ pianoNumber }_{ pianoColor }_{ level }";

                // Only frames before the current frame are searched. A match sets the frame to i +
                // 1.
                for (var i = 0; i < pianoCanvas?.currentFrame; i++)
                {
                    if (pianoCanvas[i, true]?.name == desiredFrameName)
                    {
                        pianoCanvas?.SetCurrentFrame(i + 1);
                        break;
                    }
                }

                this.rewardsObject?.Remove();
                this.state |= TenLevelChallengeState.Initialization;

                var map = new Game.Components.CampaignMap.Map();

                // The map point, station visibility and background are set up inside the
                // ForceCampaignEnabled scope, which is disposed when this block ends.
                using (var n = new ForceCampaignEnabled())
                {
                    var mapPoint = this.LevelManager.GetMapPoint(LevelLine.TenLevelChallenge, level);
                    var station = this.LevelManager.GetDurableStation(mapPoint.RegionId, mapPoint.RegionPoint);

                    var mapData = DependencyResolver.Current.GetService<IMapData>();
                    // The region point is made visible only when the region's point table contains
                    // it.
                    if (mapData.GetRegionPoints(mapPoint.RegionId)?.ContainsKey(mapPoint.RegionPoint) == true)
                    {
                        mapData.SetRegionPointVisibility(station.RegionId, station.RegionPoint, true);
                    }

                    mapData.SetStationVisible(station, true);
                    // Falls back to the region 7 campaign asset when the map point has no
                    // background file.
                    var region = this.LevelManager.GetBackgroundFile(mapPoint) ?? SceneConfig.CAMPAIGN_MAP_REGION_7_ASSET_NAME;
                    var currentLevel = LevelManager.CurrentLevel;
                    // Once the map reports back, the callback dispatches MapLoaded, restores the
                    // CurrentLevel captured above and tells the radar feature that the map has
                    // loaded.
                    var dispo = DisposableEventBus.Instance.ReceivedBack(_ =>
                    {
                        Events.Dispatch(new MapLoaded {LoadingComplete = true, UnLockLevel = null});
                        LevelManager.CurrentLevel = currentLevel;
                        DependencyResolver.Current.GetService<RadarFeatureManager>().OnMapLoaded();
                    });
                    map.Region(
                        new Map.GoToData()
                        {
                            itemSelectionType = ItemSelectionType.MASTERED,
                            mapIcon = MapPoint.MapIcon.NORMAL_LEVEL,
                            mapPoint = mapPoint,
                            mapRegion = region,
                            mapType = MapScreen.MapType.LEVEL_SELECTION_MAP,
                            skipLoadingAnimation = true
                        }
                     );
                }

                // Input stays disabled until this redirect to the map's left-panel redirection
                // completes.
                await DependencyResolver.Current
                    .GetService<RedirectWithEventInstall>()
                    .Redirect(Game.LeftPanel.MapLeftPanel.GetRedirection(map));
            }
        }

        /// <summary>
        /// Selects the piano controller and adds state flags based on the remaining time and the
        /// event status. Levels beyond MaxLevel leave both untouched.
        /// </summary>
        private void UpdatePianoCompleted()
        {
            var level = this.LevelLine?.Level + 1 ?? 1;

            if (level > tenLevelChallengeEvent.MaxLevel)
            {
                return;
            }

            if (this.RemainingTime.Ticks > 0)
                this.piano = tenLevelChallengeEvent.GetPiano(level);
            else
                switch (tenLevelChallengeEvent.Status)
                {
                    case EventStatus.Active:
                        // An active event with no time left is marked Finished and gets the piano
                        // for a null level.
                        this.state |= TenLevelChallengeState.Finished;
                        this.piano = tenLevelChallengeEvent.GetPiano(null);
                        break;
                    case EventStatus.HasEnded:
                    case EventStatus.HasFinished:
                        // An event that has ended or finished is marked Hide, so every chest
                        // shows, and keeps the piano for the next level.
                        this.state |= TenLevelChallengeState.Hide;
                        this.piano = tenLevelChallengeEvent.GetPiano(level);
                        break;
                    default:
                        // Any other status throws.
                        throw new ArgumentOutOfRangeException();
                }
        }

        private void UpdateStartButton()
        {
            // Shrinks the hit area to nothing and turns the button off when time is up, no line
            // exists or no next level follows. It only ever turns the button off.
            if (this.RemainingTime.Ticks <= 0
                || this.LevelLine == null
                || !HasNextLevel)
            {
                this.btnStart.SetSensorAreaSize(0, 0, 0, 0);
                this.btnStart.Active = false;
                this.btnStart.Enabled = false;
            }
        }
        #endregion

        /// <summary>
        /// The device back key acts like the home button.
        /// </summary>
        public override InteractiveObject BackKeyHandler => this.btnHome;
    }
}
