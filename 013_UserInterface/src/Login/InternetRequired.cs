/*
 * Asks the player to check their connection with a yes/no dialog. One answer exits the game. The
 * other cancels pending GET requests, starts a connectivity check and waits until a connection is
 * reported.
 */
using System.Runtime.CompilerServices;
using System.Threading;
using System.Threading.Tasks;
using static Game.Scripts.Core.GameManager;
using static Game.App.GlobalData;
using Game.Components;
using Ixtarex.Engine;

namespace UserInterface.Login
{
	public class InternetRequired
    {
        private static GameLocalizationComponent Localization
        {
            [MethodImpl(MethodImplOptions.NoInlining)] get => Find.First<GameLocalizationComponent>();
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public InternetRequired() { }

        public async Task Execute(CancellationToken cancellationToken)
        {
            _Spinner.values.Clear();

			TaskCompletionSource<bool> retryCompletion = new TaskCompletionSource<bool>();
            
            // The first callback resolves false, which leads to ExitGame, and the second resolves
            // true; TrySetResult keeps only the first answer.
            ShowYesNoDialog(Localization.Translate("TXT_CHECK_INTERNET"), 
                _ => retryCompletion.TrySetResult(false), _ => retryCompletion.TrySetResult(true)
            );

            if(!await retryCompletion.Task)
                ExitGame();
            else
            {
                DownloadManager.instance.cancelGetRequests();
                WebServicesManager.CheckInternetConnectivityWithMessage();
                
                // No timeout here: the await lasts until hasInternetConnection turns true.
                await new WaitUntil(() => WebServicesManager.hasInternetConnection);
            }
        }
    }
}
