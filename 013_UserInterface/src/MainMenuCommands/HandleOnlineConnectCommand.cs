/*
 * Keeps a canExecute flag in step with the online component and, when that flag allows it, logs
 * the saved account in, persists the chosen online mode and then refreshes leaderboards or runs
 * transactions. The constructor attaches one handler to the status event and to five finished or
 * changed callbacks. Each of these recomputes the flag in UpdateState, which calls Execute only
 * when the flag flips. Until Dispose removes the same six subscriptions, the status event keeps a
 * reference to this command. For an OFFLINE account, Execute(string) chooses between a direct
 * login, a platform import popup and error-counter popups, and after a failed login it sends the
 * menu back to the lobby.
 */
using System.Runtime.CompilerServices;
using System;
using System.Threading.Tasks;
using Game;
using Game.Components;
using Game.DataTables;
using Game.Localization;
using Game.Online;
using Game.SaveData;
using Ixtarex.Engine.UI;
using UserInterface.Commands;
using UserInterface.Components;
using UserInterface.Screens;
using System.Threading;

namespace UserInterface.MainMenuCommands
{
    public class HandleOnlineConnectCommand : AsyncCommand
    {
        private readonly EasyOnlineComponent easyOnline;

        /// <summary>
        /// The flag starts false, so the first UpdateState that computes true counts as a change.
        /// </summary>
        private bool canExecute;

        public HandleOnlineConnectCommand()
        {
            easyOnline = Find.First<EasyOnlineComponent>();

            // Every registration uses the same handler, so any of these notifications triggers a
            // fresh UpdateState.
            easyOnline.OnConnectionStatusChanged += ConnectionStatusChanged;
            easyOnline.RegisterRunTransactionsFinished(ConnectionStatusChanged);
            easyOnline.RegisterLeaderboardUpdateFinished(ConnectionStatusChanged);
            easyOnline.RegisterFriendsChanged(ConnectionStatusChanged);
            easyOnline.RegisterSeasonUpdated(ConnectionStatusChanged);
            easyOnline.RegisterLeaderboardSeasonUpdated(ConnectionStatusChanged);
        }

        public void Dispose()
        {
            easyOnline.OnConnectionStatusChanged -= ConnectionStatusChanged;
            easyOnline.UnregisterRunTransactionsFinished(ConnectionStatusChanged);
            easyOnline.UnregisterLeaderboardUpdateFinished(ConnectionStatusChanged);
            easyOnline.UnregisterFriendsChanged(ConnectionStatusChanged);
            easyOnline.UnregisterSeasonUpdated(ConnectionStatusChanged);
            easyOnline.UnregisterLeaderboardSeasonUpdated(ConnectionStatusChanged);
        }

        /// <summary>
        /// The status argument is ignored; UpdateState reads the current status from the component
        /// directly.
        /// </summary>
        private void ConnectionStatusChanged(EasyOnlineComponent.EConnectionStatus connectionStatus) => UpdateState();

        /// <summary>
        /// Execution is allowed when the status is OFFLINE, or when it is ONLINE and either the
        /// transaction interval has run out or the network still needs leaderboard names.
        /// CONNECTING, PENDING_LOGIN and any other status give false. The cast to
        /// NetworkClientSystem is evaluated only when the status is ONLINE and the interval is
        /// still positive, and in that case it requires network to be of that type.
        /// </summary>
        private void UpdateState()
        {
            var newCanExecute = easyOnline.ConnectionStatus == EasyOnlineComponent.EConnectionStatus.OFFLINE
                                || (easyOnline.ConnectionStatus == EasyOnlineComponent.EConnectionStatus.ONLINE
                                    && (easyOnline.RemainingTransactionInterval <= 0
                                        || ((NetworkClientSystem)easyOnline.network).NeedsLeaderboardNames()));

            // Notifications that bring no change are dropped, so Execute runs once per flip in
            // either direction. A flip to false reaches the !canExecute guard and returns at once.
            if (newCanExecute == canExecute)
            {
                return;
            }

            canExecute = newCanExecute;

            // Overload resolution prefers this class's Execute(string forceReason = null), so this
            // runs the login flow with forceReason null. Its task is not awaited, so UpdateState
            // returns before the login finishes.
            Execute();
        }

        /// <summary>
        /// Switches to the account stored in the player save. Execute treats a true result as a
        /// successful login. shouldConnect defaults to false, but Execute passes true.
        /// </summary>
        private Task<bool> LogInAsync(bool shouldConnect = false)
        {
            PlayerSave playerSave = PlayerSave.Instance;

            return easyOnline.SwitchAccount(playerSave.GetAccount(), shouldConnect, true);
        }

        /// <summary>
        /// forceReason matters only in the leaderboard step, where any non-null value skips
        /// UpdateLeaderboardsContent.
        /// </summary>
        public async Task Execute(string forceReason = null)
        {
            // Nothing happens unless canExecute is set. In ONLINE mode only OFFLINE (disconnected,
            // to log in), ONLINE (connected) or PENDING_LOGIN get past this point.
            if (!canExecute
                || (SessionSave.OnlineMode == EasyOnlineComponent.EOnlineMode.ONLINE
                    && easyOnline.ConnectionStatus != EasyOnlineComponent.EConnectionStatus.OFFLINE && easyOnline.ConnectionStatus != EasyOnlineComponent.EConnectionStatus.ONLINE
                    && easyOnline.ConnectionStatus != EasyOnlineComponent.EConnectionStatus.PENDING_LOGIN))
            {
                return;
            }

            // The flag stays true on the error-counter branch and whenever a login reports
            // failure, and either case ends with the lobby switch below.
            bool isLoggedOut = true;
         


            if (SessionSave.OnlineMode == EasyOnlineComponent.EOnlineMode.ONLINE)
            {
                if (easyOnline.ConnectionStatus == EasyOnlineComponent.EConnectionStatus.OFFLINE)
                {
                    // A direct login is tried when no third-party platform is saved, when the
                    // platform is GooglePlayGames, or when no connection error has been counted
                    // yet. TrackingAccount is told of the attempt whatever the result.
                    if (PlayerSave.Instance.ThirdPartyPlatform == ThirdPartyPlatformType.None
                        || PlayerSave.Instance.ThirdPartyPlatform == ThirdPartyPlatformType.GooglePlayGames
                        || PlayerSave.Instance.ConnectionErrorCounter == 0)
                    {
                        isLoggedOut = !await LogInAsync(true);
                        TrackingAccount.Instance.getLiveOpsConnection();
                    }
                    else if ((Ixtarex.Engine.UI.Diagnostics.Debug.IsConnectionErrorOn1() && (PlayerSave.Instance.LastLoginErrorCode == EEasyOnlineErrors.LOGIN_AS_NETWORK_AUTHENTICATE || PlayerSave.Instance.LastLoginErrorCode == EEasyOnlineErrors.LOGIN_AS_ALREADY_LOGGED)
                            || (!Ixtarex.Engine.UI.Diagnostics.Debug.IsConnectionErrorOn1() && PlayerSave.Instance.LastLoginErrorCode != EEasyOnlineErrors.LOGIN_AS_NETWORK_AUTHENTICATE && PlayerSave.Instance.LastLoginErrorCode != EEasyOnlineErrors.LOGIN_AS_ALREADY_LOGGED))
                        || Ixtarex.Engine.UI.Diagnostics.Debug.IsLoginPopupOn())
                    {
                        // This branch is reached when the debug connection-error switch and the
                        // saved last error agree. That means the switch is on with one of the two
                        // LOGIN_AS errors, or off with any other error. It is also reached
                        // whenever the debug login popup is on, and only in that case is the
                        // shown-version counter lowered by one.
                        if (Ixtarex.Engine.UI.Diagnostics.Debug.IsLoginPopupOn())
                        {
                            PlayerSave.Instance.GooglePlayGamesImportantPopupVersionShown--;
                        }

                        bool hasAccountConflict = false;
                        // The chain is built before the popup is shown. Its first step queues a
                        // retry message with wait duration 15 and throws
                        // OperationCanceledException if the pre-login faulted; otherwise it
                        // returns a forced cloud save load. The second step starts once the first
                        // has returned that load task, not when the load finishes. It repeats the
                        // fault check on the first step, then starts CloudSaveLoad(false, false)
                        // without awaiting it.
                        var preLoginTask = easyOnline.PreLoginGooglePlayGamesAsync(hasAccountConflict, false)
                            .ContinueWith(result =>
                            {
                                if (result.IsFaulted)
                                {
                                    NotificationManager.Instance.AddMarketingMessage(new LocalizedMarketingMessage(Translations.NEW_POPUP_TRYAGAIN_LOGIN_ERROR_TEXT, serializableWaitDuration: 15f));
                                    throw new OperationCanceledException();
                                }
                                // Cloud save load is required after login for imported players.
                                // Force a cloud save load from server.
                                return easyOnline.CloudSaveLoad(false, true);
                            })
                            .ContinueWith(result =>
                            {
                                if (result.IsFaulted)
                                {
                                    NotificationManager.Instance.AddMarketingMessage(new LocalizedMarketingMessage(Translations.NEW_POPUP_TRYAGAIN_LOGIN_ERROR_TEXT, serializableWaitDuration: 15f));
                                    throw new OperationCanceledException();
                                }
                                easyOnline.CloudSaveLoad(false, false);
                            });

                        // The popup receives the running chain. isLoggedOut becomes true only when
                        // the popup reports Successful_Imported. The target platform argument is
                        // None only when a platform is already saved.
                        isLoggedOut = await new HandleNewPlatformPopup(false, easyOnline, PlayerSave.Instance.ThirdPartyPlatform,
                           PlayerSave.Instance.ThirdPartyPlatform != ThirdPartyPlatformType.None ? ThirdPartyPlatformType.None : ThirdPartyPlatformType.Kongregate, preLoginTask).Execute() == HandleNewPlatformPopup.EResult.Successful_Imported;
                    }
                    else
                    {
                        // Later errors escalate. A counter of 1 shows the clone-select popup, 2
                        // runs the no-internet flow, and any other count shows nothing. In every
                        // case isLoggedOut stays true.
                        if (PlayerSave.Instance.ConnectionErrorCounter == 1)
                        {
                            NotificationManager.Instance.AddMarketingMessage(new LocalizedMarketingMessage(Translations.NEW_POPUP_RETRY_DONEAGAIN_LOGIN_ERROR_TEXT, serializableWaitDuration: 30f));
                            await new HandleNewCloneSelectPopup().Execute();
                        }
                        else if (PlayerSave.Instance.ConnectionErrorCounter == 2)
                        {
                            NotificationManager.Instance.AddMarketingMessage(new LocalizedMarketingMessage(Translations.NEW_POPUP_RETRY_DONEAGAIN_LOGIN_ERROR_TEXT, serializableWaitDuration: 30f));
                            await DoOptions();
                        }
                    }
                }
                else if (easyOnline.ConnectionStatus == EasyOnlineComponent.EConnectionStatus.ONLINE || easyOnline.ConnectionStatus == EasyOnlineComponent.EConnectionStatus.PENDING_LOGIN)
                {
                    // A connected status or a pending login counts as logged in, so the transaction
                    // steps below run.
                    isLoggedOut = false;
                }
            }

            // Save online connection only if user is not disconnecting from online
            if (SessionSave.OnlineMode != EasyOnlineComponent.EOnlineMode.OFFLINE)
            {
                // Any mode other than OFFLINE is persisted, so an explicit OFFLINE choice leaves
                // the saved preference unchanged.
                PlayerSave.OnlineConnection = SessionSave.OnlineMode;
            }

            // Run transactions whenever online is possible and runtransactions is due
            if (SessionSave.OnlineMode == EasyOnlineComponent.EOnlineMode.ONLINE)
            {
                // After a failed login, the attempt time is stamped from NetworkTime and the last
                // success is cleared. The current mail queue size is then copied into the session.
                if (isLoggedOut)
                {
                    // player will try again to login at login timeout
                    PlayerSave.LastConnectionAttemptUtc = NetworkTime.CurrentDateTimeUtc;
                    PlayerSave.LastSuccessfulConnectionUtc = null;

                    MainMenuComponent mainMenu = Find.First<MainMenuComponent>();
                    MainMenuTransitionComponent transition = Find.First<MainMenuTransitionComponent>();

                    SessionSave.DirtyQueueCount = PlayerSave.MailsQueue.Count;

                    // The lobby switch runs only when the menu transition is not already in the
                    // button state.
                    if (transition.CurrentState != MainMenu.GetInstance().buttons.Button)
                    {
                        await new HandleSwitchContextToLobby(200).Execute();
                    }
                }
                else
                {
                    // Leaderboard names are refreshed only when they are still needed and
                    // forceReason is null. The transaction check below runs in either case.
                    if (((NetworkClientSystem)easyOnline.network).NeedsLeaderboardNames())
                    {
                        if (forceReason == null)
                        {
                            await easyOnline.UpdateLeaderboardsContent();
                        }
                    }

                    // Transactions run here once the interval has run out (≤ 0).
                    if (easyOnline.RemainingTransactionInterval <= 0)
                    {
                        await new HandleRunTransactionsCommand().Execute();
                    }
                }
            }
        }

        /// <summary>
        /// The token cancels after 20000 ms, which bounds the 50 ms delays inside the no-internet
        /// command.
        /// </summary>
        private async Task DoOptions()
        {
            await new HandleNoInternetCommand(new CancellationTokenSource(20000).Token).Execute();
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public override async Task ExecuteAsync()
        {
        }
    }
}
