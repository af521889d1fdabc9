/*
 * Main menu screen that wires its buttons, map lookups and a set of menu commands into one UIMenu.
 * The constructor first records itself in the static Instance. It then fetches the Map,
 * MainMenuLogic and BattlePassDataProvider with Find.First and builds every command field, passing
 * this menu to the commands that take it. The commands are handed to a MenuCommandExecutor, and
 * some are also run directly from button taps, so a tap and the executor act on the same command
 * object. Other taps push menus onto MenuStack by string key, and Dispose clears Instance only if
 * it still refers to this menu.
 */
using Ixtarex.Aspects;
using Ixtarex.Engine;
using Ixtarex.Engine.UI.Animation;
using Ixtarex.Engine.UI.Controls;
using Ixtarex.Engine.UI.Diagnostics;
using Ixtarex.Engine.UI.Flash.Display;
using Ixtarex.Engine.UI.Layout;
using Game;
using Game.Components;
using Game.Components.CampaignMap;
using Game.Components.CampaignMap.Locations;
using Game.Components.Interactibles;
using Game.DataTables;
using Game.Levels;
using Game.Online;
using static Game.Online.EasyOnlineComponent;
using Game.Rewards;
using Game.Scripts;
using Game.Scripts.Events;
using Game.Scripts.Quests;
using Game.SideProgress.BattlePass;
using Game.SocialEvents;
using Game.SocialEvents.ConcreteEvents;
using Game.Tracking;
using Newtonsoft.Json;
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Diagnostics;
using System.Runtime.CompilerServices;
using System.Windows.Input;
using UserInterface.Buttons;
using UserInterface.Commands;
using UserInterface.Components;
using UserInterface.MainMenuCommands;
using UserInterface.MovieClips;
using UserInterface.Redirections;
using gl_fx;


namespace UserInterface.Screens
{
    public class MainMenu : UIMenu, IDisposable
    {
        /// <summary>
        /// Static, so one value is shared by every MainMenu instance and keeps its value after a
        /// menu is disposed; it carries the Debug aspect attribute with the argument "Debug".
        /// </summary>
        [Debug("Debug")]
        public static bool EnableLevelSelector
        {
            get;
            [MethodImpl(MethodImplOptions.NoInlining)]
            set;
        }

        /// <summary>
        /// The main menu made last, until it is disposed.
        /// </summary>
        public static MainMenu Instance { get; private set; }

        /// <summary>
        /// None of the public button fields has an initializer, and the constructor below does not
        /// assign them, so each stays null until some other code sets it.
        /// </summary>
        public ButtonMainMenuAlbum btnAlbum;

        public ButtonMainMenuShop btnShop;

        public ButtonMainMenuPhotoWall btnPhotoWall;

        /// <summary>
        /// The initializer reads PlayerSave.Instance once, before the base constructor and the
        /// constructor body run. If PlayerSave.Instance changes later, this field still holds the
        /// value read at construction.
        /// </summary>
        private readonly PlayerSave playerSave = PlayerSave.Instance;

        public ButtonStart btnStart;

        public ButtonStart btnTenDaily;

        public ButtonSettings btnSettings;

        public ButtonDLC btnDLC;

        public ButtonTaskList btnTaskList;

        public CharacterUnlockProgress characterUnlockProgress;

        public bool ShouldAnimatecharacterUnlockProgressOnFocus;

        public ButtonLotteryWheel btnLottery;

        /// <summary>
        /// Typed as a plain MovieClip rather than one of the dedicated button classes its
        /// neighbours use, so only MovieClip members are reachable through it.
        /// </summary>
        public MovieClip btnOffers;

        public ButtonHourlyReward btnHourlyReward;

        public ButtonDataCollection btnDataCollection;

        public ButtonPiggyBank btnPiggyBank;

        public ButtonWinStreak btnWinStreak;

        public ButtonDegradingWinStreak btnDegradingWinStreak;

        public ButtonTLE btnBattlePass;

        public QuestProgress questProgress;

        public ButtonLeaderboard btnLeaderboard;

        public ButtonSagaMapMilestoneEvent btnSagaMapMilestoneEvent;

        public ButtonTenLevelChallengeEvent btnTenLevelChallengeEvent;

        private UIButton btnClose;

        private const float buttonHeight = 240f;

        private const float buttonAnimationTime = 200f;

        /// <summary>
        /// Starts as an empty list for each menu instance and is not shared between instances.
        /// </summary>
        private List<Poi> displayedNotificationPois = new List<Poi>();

        private float SideButtonsTopY;

        /// <summary>
        /// Static and getter-only: the dictionary is created once by the static initializer and the
        /// reference cannot be replaced. Its entries can still be added or removed, and they
        /// persist across MainMenu instances and after Dispose.
        /// </summary>
        public static Dictionary<string, object> CheatCharacters { [MethodImpl(MethodImplOptions.NoInlining)] get; } = new Dictionary<string, object>();

        private Sprite CharacterButtonLayer;

        /// <summary>
        /// Each side has an array of controls and a tween token of its own. AdjustSideButtons takes
        /// exactly that pair, a Control[] plus a TweenCancellationToken by ref.
        /// </summary>
        private Control[] LeftButtonOrder;

        private Control[] RightButtonOrder;

        /// <summary>
        /// These tokens are passed to AdjustSideButtons by ref, so any assignment to the parameter
        /// inside that method writes straight into this field.
        /// </summary>
        private TweenCancellationToken LeftButtonOrderToken;

        private TweenCancellationToken RightButtonOrderToken;

        /// <summary>
        /// These private flags are separate storage from the public CharacterUnlockProgressShown,
        /// TaskListShown, PhotoWallButtonShown and BattlePassButtonShown properties below. Writing
        /// a field does not change the matching property, and writing a property does not change
        /// the field.
        /// </summary>
        private bool sceneChanged;

        private bool characterUnlockProgressShown;

        private bool taskListShown;

        private bool photoWallButtonShown;

        private bool tleButtonShown;

        private RayCastHandler rayCastHandler;

        /// <summary>
        /// Static with a private setter: any code can read it, but only MainMenu code can change
        /// it, and the value is shared across instances.
        /// </summary>
        public static bool greetThePlayer { get; [MethodImpl(MethodImplOptions.NoInlining)] private set; }

        private CampaignCamera campaignCameraRef;

        private Map mapRef;

        private IslandNavigationIndicator IslandNavigationIndicatorLeft;

        private IslandNavigationIndicator IslandNavigationIndicatorRight;

        /// <summary>
        /// Static, with no initializer, so it is null until some code assigns a list. Its public
        /// setter lets code outside this class replace the list.
        /// </summary>
        public static List<LevelCompletedReward> RewardToShow { get; [MethodImpl(MethodImplOptions.NoInlining)] set; }

        /// <summary>
        /// Created per instance, and ConcurrentQueue allows enqueueing and dequeueing from
        /// different threads without an external lock. Items come out in first-in, first-out order.
        /// </summary>
        private ConcurrentQueue<bool> commandCallStack = new ConcurrentQueue<bool>();

        /// <summary>
        /// Getter-only auto-property assigned only in the constructor, so it keeps the Map found at
        /// construction for the life of the menu. The separate mapRef field can be changed instead.
        /// </summary>
        private Map map
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get;
        }

        /// <summary>
        /// Set once in the constructor from Find.First and fixed from then on, like map.
        /// </summary>
        private Game.Scripts.MainMenuLogic mainMenuLogic
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get;
        }

        public bool MoveCameraToNextPOI
        {
            get;
            [MethodImpl(MethodImplOptions.NoInlining)]
            set;
        }

        /// <summary>
        /// Has no initializer, so it is null until a caller assigns a character.
        /// </summary>
        public CharacterData lastPlayedCharacter
        {
            get;
            [MethodImpl(MethodImplOptions.NoInlining)]
            set;
        }

        /// <summary>
        /// Getter-only with an initializer: the list exists from construction and cannot be
        /// replaced, but callers can add and remove buttons.
        /// </summary>
        public List<HomePanel_CharacterButton> Notifications
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get;
        } = new List<HomePanel_CharacterButton>();

        /// <summary>
        /// These public properties have private setters, so only MainMenu code can change them;
        /// their values start at false.
        /// </summary>
        public bool CharacterUnlockProgressShown { get; [MethodImpl(MethodImplOptions.NoInlining)] private set; }

        public bool TaskListShown { get; [MethodImpl(MethodImplOptions.NoInlining)] private set; }

        public bool PhotoWallButtonShown { get; [MethodImpl(MethodImplOptions.NoInlining)] private set; }

        public bool BattlePassButtonShown { get; [MethodImpl(MethodImplOptions.NoInlining)] private set; }

        /// <summary>
        /// Public and typed as ICommand, unlike the private command fields. The constructor builds
        /// it around showNewCharacter and puts the same object into the executor's list.
        /// </summary>
        public ICommand HandleUncheckedCharactersCommand { [MethodImpl(MethodImplOptions.NoInlining)] get; }

        /// <summary>
        /// Set once in the constructor from Find.First and fixed from then on.
        /// </summary>
        private Game.SideProgress.BattlePass.BattlePassDataProvider battlePassData
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get;
        }

        /// <summary>
        /// All command fields are readonly, so each holds the one object created in the
        /// constructor. ShowPhotoWall, ShowTaskListCommand, ShowNewCharacter,
        /// ShowLotteryScreenCommand and ShowAllLevelsCompletedCommand receive this menu; the others
        /// are built without it.
        /// </summary>
        private readonly MainMenuCommands.ShowAlbumScreen showAlbumScreen;

        private readonly MainMenuCommands.ShowPhotoWall showPhotoWall;

        private readonly MainMenuCommands.ShowTaskListCommand showTaskListCommand;

        private readonly MainMenuCommands.ShowNewCharacter showNewCharacter;

        private readonly MainMenuCommands.ShowLotteryScreenCommand showLotteryScreenCommand;

        private readonly MainMenuCommands.ShowSideProgressEventMainCommand showSideProgressEventMainCommand;

        private readonly MainMenuCommands.ShowSideProgressEventStartedCommand showSideProgressEventStartedCommand;

        private readonly MainMenuCommands.ShowTenLevelChallengeEventMainCommand showTenLevelChallengeEventMainCommand;

        private readonly MainMenuCommands.RedirectToTenLevelChallengeEventMainCommand redirectToTenLevelChallengeEventMainCommand;

        private readonly MainMenuCommands.HandleDailyLoginCommand handleDailyLoginCommand;

        private readonly MainMenuCommands.HandleOnlineSwitchCommand handleOnlineSwitchCommand;

        private readonly MainMenuCommands.ApplyHestiaConfigCommand applyHestiaConfigCommand;

        private readonly MainMenuCommands.HandleAccountConflictCommand handleAccountConflictCommand;

        private readonly MainMenuCommands.TriggerLaunchPointcutCommand triggerLaunchPointcutCommand;

        private readonly MainMenuCommands.TriggerMapPointcutCommand triggerMapPointcutCommand;

        private readonly MainMenuCommands.ShowAllLevelsCompletedCommand showAllLevelsCompletedCommand;

        /// <summary>
        /// Holds the MenuCommandExecutor built from the command list. Dispose disposes it before
        /// the base class.
        /// </summary>
        private readonly CommandExecutor commandExecutor;

        /// <summary>
        /// Redirection subclass that carries a POIAndCustomization and a Force flag. Both
        /// properties are getter-only, so they can be set only within this type's constructor;
        /// force defaults to false when a caller omits it.
        /// </summary>
        public class NarrativeRedirection : Redirection
        {
            public POIAndCustomization POIAndCustomization { [MethodImpl(MethodImplOptions.NoInlining)] get; }

            public bool Force { [MethodImpl(MethodImplOptions.NoInlining)] get; }

            [MethodImpl(MethodImplOptions.NoInlining)]
            public NarrativeRedirection(POIAndCustomization poiAndCustomization, bool force = false)
            {
            }
        }
        /// <summary>
        /// Runs once, before the first instance is created or any static member is used. The static
        /// initializer of CheatCharacters runs before this body.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        static MainMenu()
        {
        }

        /// <summary>
        /// Builds the menu's collaborators in a fixed order: register Instance, look up components,
        /// create the commands, then hand them to the executor.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public MainMenu()
        {
            // Assigned first, so any code reached from the rest of this constructor, such as a
            // command's constructor receiving this, already sees this object through
            // MainMenu.Instance.
            Instance = this;
            // Each Find.First lookup runs only here, once per menu. The results go into
            // getter-only properties and are not looked up again.
            map = Find.First<Map>();
            mainMenuLogic = Find.First<Game.Scripts.MainMenuLogic>();
            battlePassData = Find.First<Game.SideProgress.BattlePass.BattlePassDataProvider>();

            showAlbumScreen = new MainMenuCommands.ShowAlbumScreen();
            showPhotoWall = new MainMenuCommands.ShowPhotoWall(this);
            showTaskListCommand = new MainMenuCommands.ShowTaskListCommand(this);
            showNewCharacter = new MainMenuCommands.ShowNewCharacter(this);
            // Wraps the showNewCharacter object created on the line above, so this line must
            // follow it; swapped, it would receive a null field.
            HandleUncheckedCharactersCommand = new MainMenuCommands.HandleUncheckedCharacters(showNewCharacter);
            showLotteryScreenCommand = new MainMenuCommands.ShowLotteryScreenCommand(this);
            showSideProgressEventMainCommand = new MainMenuCommands.ShowSideProgressEventMainCommand();
            showSideProgressEventStartedCommand = new MainMenuCommands.ShowSideProgressEventStartedCommand();
            showTenLevelChallengeEventMainCommand = new MainMenuCommands.ShowTenLevelChallengeEventMainCommand();
            redirectToTenLevelChallengeEventMainCommand = new MainMenuCommands.RedirectToTenLevelChallengeEventMainCommand();
            // The DailyLoginComponent is looked up once here and passed into the command, rather
            // than stored on the menu.
            handleDailyLoginCommand = new MainMenuCommands.HandleDailyLoginCommand(Find.First<Game.DailyLogin.DailyLoginComponent>());
            // The HandleDataConflictCommand created here is not in the executor's list; within
            // this class only the online-switch command holds it. The second argument is false.
            handleOnlineSwitchCommand = new MainMenuCommands.HandleOnlineSwitchCommand(new MainMenuCommands.HandleDataConflictCommand(), false);
            applyHestiaConfigCommand = new MainMenuCommands.ApplyHestiaConfigCommand();
            handleAccountConflictCommand = new MainMenuCommands.HandleAccountConflictCommand();
            triggerLaunchPointcutCommand = new MainMenuCommands.TriggerLaunchPointcutCommand();
            triggerMapPointcutCommand = new MainMenuCommands.TriggerMapPointcutCommand();
            // One of the commands built with this menu, and the last command created before the
            // executor list.
            showAllLevelsCompletedCommand = new MainMenuCommands.ShowAllLevelsCompletedCommand(this);

            // Each command runs when it raises CanExecuteChanged, so the order here is no order of
            // running.
            commandExecutor = new MenuCommandExecutor(this, new ICommand[]
            {
                triggerLaunchPointcutCommand, handleOnlineSwitchCommand, handleAccountConflictCommand,
                applyHestiaConfigCommand, handleDailyLoginCommand, HandleUncheckedCharactersCommand,
                showNewCharacter, showAllLevelsCompletedCommand, showTaskListCommand, showAlbumScreen,
                showPhotoWall, showLotteryScreenCommand, showSideProgressEventMainCommand,
                showSideProgressEventStartedCommand, showTenLevelChallengeEventMainCommand,
                redirectToTenLevelChallengeEventMainCommand, triggerMapPointcutCommand,
            });
        }

        /// <summary>
        /// Override of the stage-removal hook from the base class; it takes the same sender and
        /// EventArgs pair as OnAddedToStage below.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        protected override void OnRemovedFromStage(object sender, EventArgs e)
        {
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        protected override void OnAddedToStage(object sender, EventArgs e)
        {
        }

        /// <summary>
        /// Takes any Control plus the HorizontalAnchor side to align it to.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private void AlignButtonToSide(Control btn, HorizontalAnchor side)
        {
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private void BtnPiggyBank_TouchTap(object sender, TouchEventArgs touchEvent)
        {
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private void BtnHourlyReward_TouchTap(object sender, TouchEventArgs touchEvent)
        {
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private void BtnBattlePass_TouchTap(object sender, TouchEventArgs touchEvent)
        {
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private void BtnDataCollection_TouchTap(object sender, TouchEventArgs touchEvent)
        {
            // The target menu is named by a string key. The compiler cannot check the key, so a
            // mistyped name shows up only at run time.
            MenuStack.Instance.Push("ii_data_choice_menu");
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private void BtnWinStreak_TouchTap(object sender, TouchEventArgs touchEvent)
        {
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private void BtnDegradingWinStreak_TouchTap(object sender, TouchEventArgs touchEvent)
        {
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private void BtnProgressEvent_TouchTap(object sender, TouchEventArgs touchEvent)
        {
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private void BtnLeaderboard_TouchTap(object sender, TouchEventArgs touchEvent)
        {
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private void BtnTenLevelChallengeEvent_TouchTap(object sender, TouchEventArgs touchEvent)
        {
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private void BtnSagaMapMilestoneEvent_TouchTap(object sender, TouchEventArgs touchEvent)
        {
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private void OnSwitchStarted(MapSwitchingEventArgs obj)
        {
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private void OnSwitchEnded(MapSwitchingEventArgs obj)
        {
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private void AppFocusGained()
        {
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private void SendUpdateOffersVisibility()
        {
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private void UpdateHourlyRewardVisibility()
        {
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private void UpdatePiggyBankVisibility()
        {
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private void UpdateCharacterUnlockProgress()
        {
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private void UpdateLevelProgress()
        {
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private void UpdateWinStreakButton()
        {
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private void MainMenu_OnConnectionStatusChanged(EConnectionStatus status)
        {
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private void BtnLottery_TouchTap(object sender, TouchEventArgs touchEvent)
        {
            // Runs the same ShowLotteryScreenCommand object that the executor holds, so a tap and
            // the executor share that command's state.
            showLotteryScreenCommand.Execute();
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private void EmptyTask()
        {
        }

        /// <summary>
        /// Internal rather than private, so other types in the same assembly can call this handler
        /// directly.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        internal void BtnPhotoWall_TouchTap(object sender, TouchEventArgs touchEvent)
        {
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private void OnDownloadingStateChanged()
        {
        }

        /// <summary>
        /// Static, so the value is shared by all MainMenu instances and a newly built menu starts
        /// with whatever the previous one left.
        /// </summary>
        private static bool isDownloadingShown;

        /// <summary>
        /// Public, so code outside the menu can call it, passing whether a download is in progress.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public void SetDLCVisible(bool isDownloading)
        {
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public void UpdateLotteryVisibility()
        {
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public void UpdateTenDailyChallangeButtonVisibility()
        {
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private void SetupSocialEventButtons()
        {
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private void TearDownSocialEventButtons()
        {
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public void SetAllowSocialEventButtons()
        {
        }

        /// <summary>
        /// Has the object and EventArgs event-handler signature. It differs from the
        /// AdjustSideButtons overload below only by the extra trailing s.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private void AdjustSideButtonss(object sender, EventArgs e)
        {
        }

        /// <summary>
        /// The token is passed by ref so the method can replace the caller's stored token; instant
        /// defaults to false when omitted.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private void AdjustSideButtons(Control[] controls, ref TweenCancellationToken cancellationToken, bool instant = false)
        {
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private void BtnDLC_TouchTap(object sender, TouchEventArgs touchEvent)
        {
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private void CharacterUnlockProgress_TouchTap(object sender, TouchEventArgs touchEvent)
        {
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private void BtnSettings_TouchTap(object sender, TouchEventArgs touchEvent)
        {
            // Pushes the settings menu by string key onto the shared MenuStack.
            MenuStack.Instance.Push("ii_settings_menu");
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        internal void AlbumButton_TouchTap(object sender, TouchEventArgs touchEvent)
        {
            // Executes the same ShowAlbumScreen object that the executor holds.
            showAlbumScreen.Execute();
        }

        public override InteractiveObject BackKeyHandler { [MethodImpl(MethodImplOptions.NoInlining)] get; }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private void ShowExit(object sender, TouchEventArgs touchEvent)
        {
            // Pushes the quit menu by string key; it has the touch-handler signature, so it can be
            // attached directly to a tap event.
            MenuStack.Instance.Push("ii_quit_game_menu");
        }

        /// <summary>
        /// Override of the base focus-in hook, receiving the view-stack action arguments.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public override void OnFocusIn(ViewsStackActionArgs<Menu> actionArgs)
        {
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private void SetMainMenuButtonEnabled(UIButton btn, bool enabled)
        {
        }

        /// <summary>
        /// The parameter named map shadows the map property, so inside this method map means the
        /// argument; reaching the property needs this.map.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private void OnFocusInWithMap(Map map)
        {
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private void SuccessfulOnFocusIn()
        {
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private void OnMainLevelChanged(int levelsCompleted)
        {
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private void OnTenDailyLevelChanged(int levelsCompleted)
        {
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public void Enter()
        {
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private void SetRedirections()
        {
        }

        /// <summary>
        /// Overloaded with the parameterless HandleTLERedirection further down; the compiler picks
        /// between them by whether an EventMain.TLERedirection argument is passed.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private void HandleTLERedirection(EventMain.TLERedirection obj)
        {

        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private void HandleBattlePassRedirection(BattlePass.Redirection obj)
        {

        }

        /// <summary>
        /// Takes the nested NarrativeRedirection type declared above.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private void HandleNarrativeRedirection(NarrativeRedirection redirection)
        {
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private void HandleLevelIntroRedirection(LevelIntro.Redirection redirection)
        {
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private void HandleCustomizationRedirection(POICustomization.POIRedirection redirection)
        {
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private void HandleAlbumRedirection(AlbumScreen.AlbumRedirection redirection)
        {
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private void HandleTLERedirection()
        {
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private void HandleTenLevelChallengeMainRedirection(TenLevelChallengeEventMain.Redirection redirection)
        {
        }

        /// <summary>
        /// Public, unlike the other redirection handlers here, so outside code can call it with a
        /// PhotoWallRedirection.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public void HandlePhotoWallRedirection(PhotoWall.PhotoWallRedirection redirection)
        {
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private void HandleOutOfLivesRedirection(OutOfLives.Redirection redirection)
        {
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private void HandleOutOfActionPointsRedirection(OutOfActionPoints.Redirection redirection)
        {
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private void HandleAvailableActionPointReachedRedirection(AvailableActionPointReached.Redirection redirection)
        {
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private void HandleAvailableActionPointReachedDynamicRedirection(AvailableActionPointReachedDynamic.Redirection redirection)
        {
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private void TryMoveCameraToPOI()
        {
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private void RefreshCommandOnFrame(object sender, EventArgs e)
        {
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public void RelaunchCommand()
        {
        }

        /// <summary>
        /// As in OnFocusInWithMap, the parameter map hides the map property inside this method.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private void OnMapCreated(Map map)
        {
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private void OnCameraTap(TouchPadEvent touchPadEvent)
        {
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private void Tap(Segment3 touchRay)
        {
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private void EnterTappedPOI(Game.Components.CampaignMap.Locations.Poi tappedPOI)
        {
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private void DisplayQuestIndicators()
        {
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public void OnCharacterButtonTapped(object sender, TouchEventArgs touchEvent)
        {
        }

        /// <summary>
        /// Only poi is required: currentNarrativeId defaults to null and fromTap to false when a
        /// caller omits them.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private void EnterPOI(CampaignDataTable.PoiData poi, string currentNarrativeId = null, bool fromTap = false)
        {
        }

        /// <summary>
        /// Public; forcedNarrativeID defaults to null when a caller passes only the
        /// POIAndCustomization.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public void StartNarrativeOnPOI(POIAndCustomization poiAndCustomization, string forcedNarrativeID = null)
        {
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private void DisplayIslandNavigationIndicators()
        {
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private void RefreshIslandNavigationIndicatorPositions()
        {
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private void ShowGKAccessPoint()
        {
        }

        /// <summary>
        /// These Show methods each take a duration and a TweenProperties value.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private void ShowCharacterUnlockProgress(float duration, TweenProperties tweenProperties)
        {
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private void ShowTaskListButton(float duration, TweenProperties tweenProperties)
        {
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private void ShowPhotoWallButton(float duration, TweenProperties tweenProperties)
        {
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private void ShowBattlePassButton(float duration, TweenProperties tweenProperties)
        {
        }

        /// <summary>
        /// Override of the base focus-out hook, matching the signature of OnFocusIn.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public override void OnFocusOut(ViewsStackActionArgs<Menu> actionArgs)
        {
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private void FocusOutUnsubscription()
        {
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private void OnNarrativeFinished(string narrativeId)
        {
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private void BtnTaskList_TouchTap(object sender, TouchEventArgs touchEvent)
        {
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private void Map_OnMapChanged()
        {
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public void RefreshNotifications()
        {
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private void RefreshNotificationPositions()
        {
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private void OnStageEvent(object s, EventArgs a)
        {
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private void HandleCommandParameter(object a)
        {
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private void HandleNotificationButton(HomePanel_CharacterButton notificationBtn)
        {
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private void OnCameraMoved()
        {
        }

        /// <summary>
        /// Takes the rewards as an IReadOnlyList, while ShowTenDailyReward below takes a List.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private void GiveRewards(IReadOnlyList<QuantifiedReward> rewards)
        {
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private void ShowTenDailyReward(List<QuantifiedReward> rewards)
        {
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private void BtnTenDaily_TouchTap(object sender, TouchEventArgs touchEvent)
        {
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private void BtnStart_TouchTap(object sender, TouchEventArgs touchEvent)
        {
        }

        /// <summary>
        /// touchEvent defaults to null, so this can be called without any tap event.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private void StartLevel(TouchEventArgs touchEvent = null)
        {
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private void ShowSelectLevel()
        {
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public override void Dispose()
        {
            // The check leaves Instance alone when an older menu is disposed after a newer one has
            // replaced it. For example, with menus A then B built, disposing A keeps Instance set
            // to B.
            if (Instance == this)
                Instance = null;
            // The executor is disposed before base.Dispose, while this menu's own state is still
            // intact for anything the executor's disposal touches.
            commandExecutor.Dispose();
            // The base class cleanup runs last.
            base.Dispose();
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private void DisposeNotifications()
        {
        }

        /// <summary>
        /// Takes a GameTrackingComponent.UiAction value.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private void TrackUiEvent(GameTrackingComponent.UiAction uiAction)
        {
        }
    }
}
