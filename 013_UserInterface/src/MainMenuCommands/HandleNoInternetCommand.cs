/*
 * Reacts to a lost or unfinished online login by disconnecting the HEDGEHOG service, optionally
 * creating a login account and setting it as the public account, and then running
 * HandleOnlineSwitchCommand. HandleAsync picks a path from the component's connection error and
 * status, clears ShowPopup and passes the chosen click task to HandleNetworkRequestAsync. That
 * method may show a connecting popup before it finally awaits the task. The cancellation token
 * given to the constructor bounds the 50 ms delays that come before each disconnect check, so a
 * cancelled token makes those delays throw instead of disconnecting.
 */
using System.Runtime.CompilerServices;
using System;
using System.Threading;
using System.Threading.Tasks;
using Game.Components;
using Game.Localization;
using Game.Online;
using Game.SaveData;
using Ixtarex.Engine.UI;
using UserInterface.Commands;
using UserInterface.Components;
using UserInterface.Screens;

namespace UserInterface.MainMenuCommands
{
    public class HandleNoInternetCommand : AsyncCommand
    {
        private readonly EasyOnlineComponent easyOnline;

        public bool IsRetrySelected { get; private set; }
        /// <summary>
        /// Outside code can set this value, but only this class can read it. Both handled branches
        /// of HandleAsync set it to false.
        /// </summary>
        public bool ShowPopup { set; private get; }

        /// <summary>
        /// The token is stored at construction and passed to every Task.Delay in
        /// CheckResultAfterTimeout. The default token never cancels, so without one the delays
        /// always run to the end.
        /// </summary>
        private CancellationToken cancellationToken;

        public HandleNoInternetCommand(CancellationToken cancellationToken = default)
        {
            // The component is resolved once here and reused by every method, including the
            // account calls made after each disconnect.
            easyOnline = Find.First<EasyOnlineComponent>();

            this.cancellationToken = cancellationToken;
        }

        /// <summary>
        /// Returns true only when HEDGEHOG was connected and the disconnect has been awaited. A
        /// false result tells the click handlers to skip creating a login account.
        /// </summary>
        private async Task<bool> DisconnectAsync()
        {
            if (easyOnline.IsConnected(EasyOnlineComponent.ServiceType.HEDGEHOG))
            {
                await easyOnline.DisconnectAsync(EasyOnlineComponent.ServiceType.HEDGEHOG, false);
                return true;
            }

            return false;
        }

        /// <summary>
        /// Waits the given time before the disconnect check; every caller here passes 50 ms. If the
        /// token is cancelled, Task.Delay throws TaskCanceledException and no disconnect is
        /// attempted.
        /// </summary>
        private async Task<bool> CheckResultAfterTimeout(int timeoutMilliseconds)
        {
            await Task.Delay(timeoutMilliseconds, cancellationToken);

            return await DisconnectAsync();
        }

        /// <summary>
        /// Creates a login account and sets its ECode as the public account only when something was
        /// actually disconnected. HandleOnlineSwitchCommand runs in both cases.
        /// ConfigureAwait(true) keeps the continuation on the captured context.
        /// </summary>
        private async Task UserClick()
        {
            var canDisconnect = await CheckResultAfterTimeout(50);

            if (canDisconnect)
            {
                await easyOnline.SetPublicAccount((await easyOnline.CreateLoginAccountAsync(false).ConfigureAwait(true)).ECode, false);
            }

            var connect = new HandleOnlineSwitchCommand(null, false);
            await connect.Execute();
        }
        /// <summary>
        /// Performs the same steps as UserClick. HandleAsync uses it for the not-logged-in error,
        /// the CONNECTING status and the two LOGIN_AS errors.
        /// </summary>
        private async Task UserClick1()
        {
            var canDisconnect = await CheckResultAfterTimeout(50);

            if (canDisconnect)
            {
                await easyOnline.SetPublicAccount((await easyOnline.CreateLoginAccountAsync(false).ConfigureAwait(true)).ECode, false);
            }

            var connect = new HandleOnlineSwitchCommand(null, false);
            await connect.Execute();
        }
        /// <summary>
        /// Skips the disconnect and account steps and goes straight to the online switch.
        /// </summary>
        private async Task UserClick2()
        {
            var connect = new HandleOnlineSwitchCommand(null, false);
            await connect.Execute();
        }
        /// <summary>
        /// Returns true when one of the two branches ran; any other error or status does nothing
        /// and returns false. The first branch is tested before DISCONNECTED, so a CONNECTING
        /// status wins even when the error is DISCONNECTED.
        /// </summary>
        private async Task<bool> HandleAsync()
        {
            bool handled = false;
            string buttonLabel = null;
            if (
            easyOnline.ConnectionError == EasyOnlineComponent.EConnectionError.NOT_LOGGED_IN    // handle not logged in error
                || this.easyOnline.ConnectionStatus == EasyOnlineComponent.EConnectionStatus.CONNECTING    // handle first login
                || this.easyOnline.ConnectionError == EasyOnlineComponent.EConnectionError.LOGIN_AS_NETWORK_AUTHENTICATE
                 || this.easyOnline.ConnectionError == EasyOnlineComponent.EConnectionError.LOGIN_AS_ALREADY_LOGGED)
            {
                this.ShowPopup = false; // show the popup only if a connection error status is set
                handled = true;
                buttonLabel = Translations.NEW_SCREEN_ONLINE_MAIN_RETRY_BUTTON;
                Task currentTask1 = null;

                // The task starts running here, before HandleNetworkRequestAsync receives it. It
                // may therefore already be complete when that method checks IsCompleted, for
                // example when the token was cancelled before the delay.
                currentTask1 = this.UserClick1();
                await HandleNetworkRequestAsync(currentTask1);

            }
            else if (easyOnline.ConnectionError == EasyOnlineComponent.EConnectionError.DISCONNECTED)
            {
                this.ShowPopup = false; // show the popup only if a connection error status is set
                handled = true;
                buttonLabel = Translations.NEW_SCREEN_ONLINE_MAIN_RETRY_BUTTON;
                Task currentTask = null;

                currentTask = this.UserClick();
                await HandleNetworkRequestAsync(currentTask);
            }

            return handled;
        }



        /// <summary>
        /// Awaits the given task, with a connecting popup or a timeout in between when a HEDGEHOG
        /// connection is found. An already finished task is awaited at once, so its exception
        /// surfaces without any popup. Otherwise a further 50 ms wait and disconnect check decide:
        /// true leads to the popup or to TimeoutAsync, and false completes the internal source with
        /// true. The method ends by awaiting currentTask, so faults in that task reach the caller.
        /// </summary>
        private async Task HandleNetworkRequestAsync(
           Task currentTask,
           bool showConnectingPopup = true,
           string buttonLabel = Translations.NEW_GENERAL_TRY_AGAIN_BUTTON)
        {
            var cancelTaskCompletionSource = new TaskCompletionSource<bool>();

            if (currentTask.IsCompleted)
            {
                await currentTask;
                return;
            }

            var disconnectTask = CheckResultAfterTimeout(50);

            if (await disconnectTask)
            {
                int didTimeout;
                if (showConnectingPopup)
                {
                    // The callback maps the popup outcome onto the completion source. A success
                    // with button 0 gives true, a success with any other button gives false, and a
                    // failure gives true.
                    didTimeout = await new ShowNetworkConnectingPopup((success, buttonPressed) =>
                    {
                        if (success)
                        {
                            cancelTaskCompletionSource.SetResult(buttonPressed == 0);
                        }
                        else
                        {
                            cancelTaskCompletionSource.SetResult(true);
                        }
                    })
                    {
                        Cooldown = 20,
                    }.Execute();
                }
                else
                {
                    // Without the popup, the assignment inside the call sets didTimeout to 20. The
                    // didTimeout == 1 test below is therefore false on this path.
                    await TimeoutAsync(didTimeout = 20);
                };


                if (didTimeout == 1)
                {
                    cancelTaskCompletionSource.SetResult(true);
                }
            }
            else
            {
                cancelTaskCompletionSource.SetResult(true);
            }

            await currentTask;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public override async Task ExecuteAsync()
        {
        }
    }
}
