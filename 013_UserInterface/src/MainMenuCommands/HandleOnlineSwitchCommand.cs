/*
 * Watches the online component and, when ready, deals with an OFFLINE account through debug or
 * error-counter popups and persists the online mode. For a live connection it refreshes
 * leaderboards and transactions or hands over to a data-conflict command, optionally reloads
 * context, and refreshes the inbox before saving. The constructor registers one handler on six
 * notifications, and Dispose removes them. UpdateState recomputes canExecute and calls Execute
 * only on a change, and then only when no conflict command was given or the status is ONLINE.
 * HandleTransactionQueueAsync holds the whole flow, and showLoadingScreen decides whether the
 * context reload and initialisation dialogue run.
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
using Ixtarex.Engine.UI.Diagnostics;
using UserInterface.Commands;
using UserInterface.Components;
using UserInterface.Screens;

namespace UserInterface.MainMenuCommands
{
    public class HandleOnlineSwitchCommand : AsyncCommand, IDisposable
    {
        private readonly EasyOnlineComponent easyOnline;

        /// <summary>
        /// This command is optional. When it is null, leaderboards and transactions are handled
        /// here; otherwise it runs in their place.
        /// </summary>
        private readonly HandleDataConflictCommand handleDataConflictCommand;
        /// <summary>
        /// When true, a connected flow also reloads the context and starts the initialisation
        /// dialogue.
        /// </summary>
        private readonly bool showLoadingScreen;

        /// <summary>
        /// The flag starts false, so the first notification that computes true counts as a change.
        /// </summary>
        private bool canExecute;

        public HandleOnlineSwitchCommand(HandleDataConflictCommand handleDataConflictCommand, bool showLoadingScreen)
        {
            this.handleDataConflictCommand = handleDataConflictCommand;
            this.showLoadingScreen = showLoadingScreen;

            easyOnline = Find.First<EasyOnlineComponent>();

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
        /// The status argument is ignored; UpdateState reads the live status from the component.
        /// </summary>
        private void ConnectionStatusChanged(EasyOnlineComponent.EConnectionStatus connectionStatus) => UpdateState();

        /// <summary>
        /// Uses the same rule as the connect command: OFFLINE, or ONLINE with an expired
        /// transaction interval or missing leaderboard names. The NetworkClientSystem cast is
        /// evaluated only when the status is ONLINE and the interval is positive.
        /// </summary>
        private void UpdateState()
        {
            var newCanExecute = easyOnline.ConnectionStatus == EasyOnlineComponent.EConnectionStatus.OFFLINE
                                || (easyOnline.ConnectionStatus == EasyOnlineComponent.EConnectionStatus.ONLINE
                                    && (easyOnline.RemainingTransactionInterval <= 0
                                        || ((NetworkClientSystem)easyOnline.network).NeedsLeaderboardNames()));


            // Repeated notifications with no change are dropped.
            if (newCanExecute == canExecute)
            {
                return;
            }

            canExecute = newCanExecute;

            // canExecute is stored even when Execute is skipped. A change skipped while a conflict
            // command is set and the status is not ONLINE is therefore not acted on by the next
            // notification that gives the same value.
            if (handleDataConflictCommand == null || easyOnline.ConnectionStatus == EasyOnlineComponent.EConnectionStatus.ONLINE)
            {
                Execute();
            }
        }

        /// <summary>
        /// The session mode and connection status are read again at each stage rather than once. A
        /// status change during an awaited popup therefore changes which later branches run.
        /// </summary>
        private async Task HandleTransactionQueueAsync()
        {
            PlayerSave playerSave = PlayerSave.Instance;

            if (SessionSave.OnlineMode == EasyOnlineComponent.EOnlineMode.ONLINE)
            {
                if (easyOnline.ConnectionStatus == EasyOnlineComponent.EConnectionStatus.OFFLINE)
                {
                    // With the debug login popup on, one of two popup families is chosen. The
                    // new-platform popup is used when no platform is saved and either config flag
                    // is on; otherwise the never-log-in popup is used.
                    if (Ixtarex.Engine.UI.Diagnostics.Debug.IsLoginPopupOn())
                    {
                        if (PlayerSave.Instance.ThirdPartyPlatform == ThirdPartyPlatformType.None
                            && (Config.GetValue<bool>("newPlayerDecisionPopup")
                                || Config.GetValue<bool>("androidLoadOptionsOnStart")))
                        {
                            // NewPlayer shows the popup with no pre-login task. FlashWithError
                            // passes a task that completes normally after 15000 ms and carries a
                            // faulted inner task. SlowLogin passes a plain 15000 ms delay. Any
                            // other option shows nothing.
                            switch (Ixtarex.Engine.UI.Diagnostics.Debug.LogInPopup)
                            {
                                case Ixtarex.Engine.UI.Diagnostics.Debug.LogInPopupOption.NewPlayer:
                                    await new HandleNewPlatformPopup(new ShowNewPlatformPopup.Parameters(false), easyOnline).Execute();
                                    break;
                                case Ixtarex.Engine.UI.Diagnostics.Debug.LogInPopupOption.FlashWithError:
                                    await new HandleNewPlatformPopup(
                                            new ShowNewPlatformPopup.Parameters(false)
                                            {
                                                PreLoginTask = Task.Delay(15000).ContinueWith(t => Task.FromException(new OperationCanceledException()))
                                            },
                                        easyOnline).Execute();
                                    break;
                                case Ixtarex.Engine.UI.Diagnostics.Debug.LogInPopupOption.SlowLogin:
                                    await new HandleNewPlatformPopup(
                                            new ShowNewPlatformPopup.Parameters(false)
                                            {
                                                PreLoginTask = Task.Delay(15000)
                                            },
                                        easyOnline).Execute();
                                    break;
                            }
                        }
                        else
                        {
                            // The same three options apply here. The two timed cases use Google
                            // Play Games wifi parameters with the same 15000 ms tasks.
                            switch (Ixtarex.Engine.UI.Diagnostics.Debug.LogInPopup)
                            {
                                case Ixtarex.Engine.UI.Diagnostics.Debug.LogInPopupOption.NewPlayer:
                                    await new HandleNeverLogInPopup(false, easyOnline).Execute();
                                    break;
                                case Ixtarex.Engine.UI.Diagnostics.Debug.LogInPopupOption.FlashWithError:
                                    await new HandleNeverLogInPopup(
                                            new ShowGooglePlayGamesWifiPopup.Parameters(false)
                                            {
                                                PreLoginTask = Task.Delay(15000).ContinueWith(t => Task.FromException(new OperationCanceledException()))
                                            },
                                        easyOnline).Execute();
                                    break;
                                case Ixtarex.Engine.UI.Diagnostics.Debug.LogInPopupOption.SlowLogin:
                                    await new HandleNeverLogInPopup(
                                           new ShowGooglePlayGamesWifiPopup.Parameters(false)
                                           {
                                               PreLoginTask = Task.Delay(15000)
                                           },
                                           easyOnline).Execute();
                                    break;
                            }
                        }
                    }
                    else
                    {
                        // Outside debug, the same platform and counter test as the connect command
                        // decides. The passing case calls eAnalytics.consultItems(2), a counter of
                        // 1 shows the clone-select popup, a counter of 2 calls consultItems(4),
                        // and other counts do nothing.
                        if (PlayerSave.Instance.ThirdPartyPlatform == ThirdPartyPlatformType.None
                            || PlayerSave.Instance.ThirdPartyPlatform == ThirdPartyPlatformType.GooglePlayGames
                            || PlayerSave.Instance.ConnectionErrorCounter == 0)
                        {

                            eAnalytics.consultItems(2);

                        }
                        else
                        {
                            if (PlayerSave.Instance.ConnectionErrorCounter == 1)
                            {
                                await new HandleNewCloneSelectPopup().Execute();
                            }
                            else if (PlayerSave.Instance.ConnectionErrorCounter == 2)
                            {
                                eAnalytics.consultItems(4);  
                            }
                        }
                    }
                }
            }

            // Save online connection only if user is not disconnecting from online
            if (SessionSave.OnlineMode != EasyOnlineComponent.EOnlineMode.OFFLINE)
            {
                playerSave.OnlineConnection = SessionSave.OnlineMode;
            }

            // Run transactions whenever online is possible and runtransactions is due
            if (SessionSave.OnlineMode == EasyOnlineComponent.EOnlineMode.ONLINE)
            {
                // A status that is still OFFLINE after the popups counts as a failed login. The
                // attempt is stamped, the last success is cleared and the mail queue size is
                // copied to the session. The lobby switch then runs unless the transition is
                // already in the button state.
                if (easyOnline.ConnectionStatus == EasyOnlineComponent.EConnectionStatus.OFFLINE)
                {
                    // player will try again to login at login timeout
                    playerSave.LastConnectionAttemptUtc = NetworkTime.CurrentDateTimeUtc;
                    playerSave.LastSuccessfulConnectionUtc = null;

                    MainMenuComponent mainMenu = Find.First<MainMenuComponent>();
                    MainMenuTransitionComponent transition = Find.First<MainMenuTransitionComponent>();

                    SessionSave.DirtyQueueCount = playerSave.MailsQueue.Count;

                    if (transition.CurrentState != MainMenu.GetInstance().buttons.Button)
                    {
                        await new HandleSwitchContextToLobby(200).Execute();
                    }
                }
                else if (easyOnline.ConnectionStatus != EasyOnlineComponent.EConnectionStatus.PENDING_LOGIN)
                {
                    // Both stamps use the device's DateTime.UtcNow, while the failure path above
                    // uses NetworkTime.
                    StatsCache.GetInstance().CacheTimeStamp = DateTime.UtcNow;

                    playerSave.FirstLoadRequestUtc = DateTime.UtcNow;

                    if (handleDataConflictCommand == null)
                    {
                        // Once names are needed, the refresh here does not depend on any force
                        // reason. The transaction run then follows when the interval is at or
                        // below zero.
                        bool needsLeaderboardNames = ((NetworkClientSystem)easyOnline.network).NeedsLeaderboardNames();
                        if (needsLeaderboardNames)
                        {
                            await easyOnline.UpdateLeaderboardsContent();
                        }

                        if (easyOnline.RemainingTransactionInterval <= 0)
                        {
                            await new HandleRunTransactionsCommand().Execute();
                        }
                    }
                    else
                    {
                        // The conflict command replaces both the leaderboard refresh and the
                        // transaction run.
                        await handleDataConflictCommand.Execute();
                    }

                    if (showLoadingScreen)
                    {
                        await new ReloadNgmContextCommand().Execute();

                        // The dialogue's Execute is not awaited, so the inbox steps below run
                        // without waiting for it.
                        new ShowInitialisationDialogue().Execute();
                    }

                    // Spots are rebuilt from the save before unread messages are processed. The
                    // session flag is then set to record the refresh.
                    playerSave.Inbox.UpdateSpotsFromSave();
                    playerSave.Inbox.ProcessUnreadInboxMessages();
                    SessionSave.HasRefreshedInbox = true;
                }
            }

            // Save player save after connection to save server user/password
            if (SessionSave.OnlineMode != EasyOnlineComponent.EOnlineMode.OFFLINE)
            {
                // This save runs after every awaited step above, for ONLINE and any other mode
                // except OFFLINE.
                playerSave.Save();
            }
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public override async Task ExecuteAsync()
        {
        }
    }
}
