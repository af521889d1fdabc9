/*
 * A splash menu screen that shows the splash art with start, profile and social-link buttons, and
 * follows startup steps through one-shot task completion sources. Handlers for the map, save,
 * offline store and connection-status events each complete one source. HandleLoginFlow awaits the
 * connection source and then the save source, so a caller resumes only once both have fired, in
 * either order. The visibility helpers skip any control field that is null, so they can run before
 * every clip is bound. The component properties query the world root on each read rather than
 * holding a reference.
 */
using System;
using System.Threading;
using System.Threading.Tasks;
using Game.Components;
using Game.Levels;
using Game.Narrative;
using Game.Online;
using Game.SaveData;
using Game.Scripts;
using Game.Scripts.Events;
using Game.SocialEvents;
using Ixtarex;
using Ixtarex.Engine;
using Ixtarex.Engine.UI;
using Ixtarex.Engine.UI.Animation;
using Ixtarex.Engine.UI.Controls;
using Ixtarex.Engine.UI.Diagnostics;
using Ixtarex.Engine.UI.Flash.Display;
using Ixtarex.Engine.UI.Flash.Text;
using Ixtarex.Logs;
using static Ixtarex.Engine.World;
using Ixtarex.CaptainPlanet;
using Manhattan;
using Newtonsoft.Json;
using UserInterface.Buttons;
using UserInterface.Components;
using UserInterface.MainMenuCommands;
using UserInterface.MovieClips;

namespace UserInterface.Screens
{
    public class Splash : UIMenu
    {
        public UIButton btnStart;
        public UIButton btnChangeProfile;
        public ButtonFacebook btnConnect;
        public ButtonConnectRed btnConnectRed;
        public ButtonConnectApple btnConnectApple;
        public MovieClip cyteraSplash;
        public MovieClip ixtarexSplash;
        public MovieClip splash;
        public IconLoading iconLoading;
        public LoadingProgressBar loadingBar;
        public SplashConnectedLine connectedLine;
        public UITextField textLoading;
        public UITextField textCopyright;
        public Textfield textServerInfo;
        public Textfield textSaveProgress;
        public MovieClip blackScreen;

        private AgeGate ageGate;

        /// <summary>
        /// Static, so a value set here holds for every splash instance in the process, not just the
        /// one on stage.
        /// </summary>
        [Debug("UI")]
        private static bool IsIntroEnabled { get; set; } = true;

        [Debug("UI")]
        private static bool IsAgeGateForced { get; set; } = true;

        /// <summary>
        /// Static like the flags above, so it is shared by every splash created later in the same
        /// process.
        /// </summary>
        private static bool WasIntroShown;

        private readonly int kLogoSpashShowTimeMiliSecond;
        private static bool wasCookiePolicyButtonShown = false;

        /// <summary>
        /// Reads the singleton on each access, so it follows whatever instance SocialManager holds
        /// at that moment.
        /// </summary>
        private SocialManager socialManager
        {
            get { return SocialManager.Instance; }
        }

        /// <summary>
        /// Looked up in the world on every access and never cached, so it always gives the current
        /// player save, even if that object is replaced while the splash is up.
        /// </summary>
        private Game.Components.PlayerSave playerSave
        {
            get { return GameApplication.Instance.World.Root.FindComponent<Game.Components.PlayerSave>(); }
        }

        /// <summary>
        /// Looked up on every read in the same way as playerSave, never stored on the screen.
        /// </summary>
        private Game.Components.GameLocalizationComponent localization
        {
            get { return GameApplication.Instance.World.Root.FindComponent<Game.Components.GameLocalizationComponent>(); }
        }

        /// <summary>
        /// Also found afresh on each read, so it follows a storage component that is swapped in the
        /// world root.
        /// </summary>
        private Game.Components.PlayerSaveStorage playerSaveStorage
        {
            get { return GameApplication.Instance.World.Root.FindComponent<Game.Components.PlayerSaveStorage>(); }
        }

        /// <summary>
        /// Held as a field so one source can be cancelled from outside the method that created it.
        /// </summary>
        private CancellationTokenSource cancellationTokenSource;

        /// <summary>
        /// Each source is created with the instance and completes at most once. Later TrySetResult
        /// calls return false and keep the first value, so awaiting code sees one stable result per
        /// splash instance.
        /// </summary>
        private TaskCompletionSource<bool> connectedSource = new TaskCompletionSource<bool>();
        private TaskCompletionSource<bool> offlineStoreLoadedSource = new TaskCompletionSource<bool>();
        private TaskCompletionSource<bool> mapLoadedSource = new TaskCompletionSource<bool>();
        private TaskCompletionSource<bool> dlcDownloadedSource = new TaskCompletionSource<bool>();
        private TaskCompletionSource<bool> saveLoadedSource = new TaskCompletionSource<bool>();
        private TaskCompletionSource<bool> introPlayedSource = new TaskCompletionSource<bool>();

        /// <summary>
        /// A separate source from introPlayedSource, so waiting on one of these intro steps does
        /// not depend on the other.
        /// </summary>
        private TaskCompletionSource<bool> introAAPlayedSource = new TaskCompletionSource<bool>();

        private Textfield textErrorMessage;
        private int ErrorMessageTapCounter;
        private MovieClip btnErrorMessage;

        private bool blockPlaying;
        private bool introPlaying;
        private bool IsNewAccountLinked;
        private static bool optionalUpdateShown;

        private HandleDataConflictCommand handleDataConflictCommand = null;
        private HandleOnlineSwitchCommand handleOnlineSwitchCommand = null;
        private HandleAccountConflictCommand handleAccountConflictCommand = null;
        private ApplyHestiaConfigCommand applyHestiaConfigCommand = null;
        private ApplySEMCommand applySEMCommand = null;

        private Game.iCloud.ICloudManager iManager;

        private bool didWeWentOffline;

        private void LoadSplashFromFile()
        {
            
        }

        private void RefreshServerInfo(string alias)
        {
            
        }

        protected override async void OnAddedToStage(object sender, EventArgs e)
        {
            
        }

        protected override void OnResize(object sender, EventArgs e)
        {
            
        }

        public void AddErrorMessagePossibilityToScreen()
        {
            
        }

        private void ShowLastErrorMessage(object sender, TouchEventArgs touchEvent)
        {
            
        }

        protected override async void OnRemovedFromStage(object sender, EventArgs e)
        {
            
        }

        [Manhattan.MonoPInvokeCallback(typeof(CaptainPlanet.AASplashScreenCompletedCallback))]
        private static void OnAASPlashScreenCompleted()
        {
            
        }

        private void OnWaitingAASplashScreenCompleted()
        {
            
        }

        private void OnScreenTouched(object sender, TouchEventArgs touchEvent)
        {
            
        }

        private async void StartSequence()
        {
            
        }

        public void HideStartButton(bool hide)
        {
            
        }

        private void ShowStartButtonCallback(EasyOnlineComponent.EConnectionStatus state)
        {

            
        }

        private void ReShowStartButtonCallBack()
        {
            

        }

        private void ShowBlackScreen()
        {
            
        }


        private async void StartShowLogo()
        {

            
        }

        private void StartLoadLastSelectedSaveData()
        {
        }

        private async void OnLoadedSaveData(Game.iCloud.LoadedSaveData[] saveData)
        {
        }

        public void ShowLoadingText()
        {
        }
        public void HideLoadingActivity()
        {
        }

        

        private void SnsLoginHandler(SocialManager.SNSType type)
        {
            
        }

        private void OnMapLoaded(Game.Components.CampaignMap.Map map)
        {
            // TrySetResult instead of SetResult, so a second map-loaded event is ignored rather
            // than throwing InvalidOperationException on an already completed task.
            mapLoadedSource.TrySetResult(true);
        }

        private void OnSaveLoaded()
        {
            // Completing this source is what lets the second await in HandleLoginFlow return.
            saveLoadedSource.TrySetResult(true);
        }

        private void OnOfflineStoreLoaded(OfflineStoreData storeData)
        {
            // The store data is not kept here. Only the fact that loading finished is recorded.
            offlineStoreLoadedSource.TrySetResult(true);
        }

        private async void OnConnectionStatusChanged(EasyOnlineComponent.EConnectionStatus state)
        {
            // The connection is settled once it is online or offline: the gate tells which.
            if (state == EasyOnlineComponent.EConnectionStatus.ONLINE || state == EasyOnlineComponent.EConnectionStatus.OFFLINE)
            {
                // The result is true only for ONLINE and false for OFFLINE. Example: OFFLINE
                // arrives, then ONLINE; the source stays false because the first result wins.
                // Other states leave it pending.
                connectedSource.TrySetResult(state == EasyOnlineComponent.EConnectionStatus.ONLINE);
            }
        }

        /// <summary>
        /// Shows the splash once its assets are loaded: the splash art and its buttons.
        /// </summary>
        public void ShowUI()
        {
            // The clip field may not be bound yet, so it is checked before it is shown. The
            // buttons are shown either way.
            if (splash != null)
            {
                splash.Visible = true;
            }
            // Called with true, so every bound button is made visible, including the social-link
            // ones.
            EnableButtonsVisibility(true);
        }

        /// <summary>
        /// Shows the start, profile and social-link buttons, or hides them.
        /// </summary>
        public void EnableButtonsVisibility(bool visible)
        {
            // The five button fields have different types, so they are grouped as DisplayObject to
            // share one loop. Example: if btnConnectApple is null, it is skipped and the other
            // four still change.
            foreach (var button in new DisplayObject[] { btnStart, btnChangeProfile, btnConnect, btnConnectRed, btnConnectApple })
            {
                if (button != null)
                {
                    button.Visible = visible;
                }
            }
        }

        /// <summary>
        /// Shows the loading icon and text while the splash waits, or hides them.
        /// </summary>
        public void SetLoading(bool value)
        {
            // The icon and the text are checked separately, so one can be toggled while the other
            // is unbound.
            if (iconLoading != null)
            {
                iconLoading.Visible = value;
            }
            if (textLoading != null)
            {
                textLoading.Visible = value;
            }
        }

        /// <summary>
        /// The login after a restart: ends once the online connection is settled and the save is
        /// loaded.
        /// </summary>
        public async Task HandleLoginFlow()
        {
            // The connection is awaited first, but if the save has already loaded, the second
            // await returns at once. An OFFLINE result also ends this wait, and its value is
            // discarded here. If either event never arrives, the task never completes, since no
            // cancellation token is passed.
            await connectedSource.Task;
            await saveLoadedSource.Task;
        }

        private async void ShowSelectSaveData()
        {

        }

        private void ShowStartButton()
        {
            
        }

        private void ShowConnectButton()
        {
            
        }

        private async void OnAvatarDownloaded(SocialManager.SNSType obj)
        {
            
        }

        private void ShowConnectRedButton()
        {
            
        }

        private void BtnStart_TouchTap(object sender, TouchEventArgs touchEvent)
        {
            
        }

        private void BtnChangeProfile_TouchTap(object sender, TouchEventArgs touchEvent)
        {

        }

        private async void StartGame()
        {

            
        }

        private void OverrideLocalizations()
        {
            
        }

        private void BtnConnect_TouchTap(object sender, TouchEventArgs touchEvent)
        {
            
        }

        private void DownloadAndApplyFacebookAvatar()
        {
            
        }

        private void BtnConnectRed_TouchTap(object sender, TouchEventArgs touchEvent)
        {
           
        }

        private void OnLoginSuccess()
        {
            
        }

        private void OnLoginEarlyFailed()
        {
            
        }

        private async void CheckIfForcedOnline()
        {
            
        }


        private async void HandleInitMessage(CaptainPlanet.ConnectionStatus connectionStatus, string banMessage)
        {
            
        }
        

        /// <summary>
        /// When set, this debug switch presumably makes CheatConnectionStatus stand in for the
        /// status reported online. That use is not seen in this code.
        /// </summary>
        [Debug("Online")]
        public static bool UseCheatConnectionStatus { get; set; }

        [Debug("Online")]
        public static CaptainPlanet.ConnectionStatus CheatConnectionStatus { get; set; }

        private void HandleConnectionStatus(CaptainPlanet.ConnectionStatus connectionStatus, string banMessage)
        {
            
        }

        private void InitAccountConflict()
        {
            
        }

        public override void OnFocusIn(ViewsStackActionArgs<Ixtarex.Engine.UI.Controls.Menu> actionArgs)
        {
            // Base focus handling runs before the buttons are placed, so the menu's own focus
            // state is set first.
            base.OnFocusIn(actionArgs);

            Log.Info("Splash OnFocusIn!");
            // Runs on every return of focus, so button positions are recomputed each time the
            // splash comes back to the top of the view stack.
            UpdateButtonPosition();
        }

        public void UpdateButtonPosition()
        {
            
        }

        private void OnNewAccountLinked(string cred)
        {
            
        }
    }
}
