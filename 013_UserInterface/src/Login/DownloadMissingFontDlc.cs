/*
 * A login step that makes sure the font DLC for the language in use is present, then applies that
 * language. Execute downloads the matching installation when it is Validating or Failed, then
 * calls SetLanguage without network retry. If that fails while online, Execute shows the
 * InternetRequired dialog and starts over. DownloadDlcFont keeps requesting the installation's
 * files and asks for internet after each incomplete pass. Once the files are loaded, it installs,
 * tracks, refreshes the installations and enqueues RELOAD_GAME.
 */
using System.Linq;
using System.Runtime.CompilerServices;
using System.Threading;
using System.Threading.Tasks;
using Ixtarex.Engine;
using Ixtarex.Logs;
using Manhattan;
using Game.Scripts.Events;
using Game;
using Game.Components;

namespace UserInterface.Login
{
	public class DownloadMissingFontDlc
    {
        private static Game.Components.GameLocalizationComponent Localization
        {
            [MethodImpl(MethodImplOptions.NoInlining)] get => Find.First<GameLocalizationComponent>();
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public DownloadMissingFontDlc() { }

        public async Task<bool> Execute(System.Threading.CancellationToken cancellationToken)
        {
            Log.Custom(@"login", @"UI_Login", @"execute DownloadMissingFontDlc");

            string language = Localization.GetLanguageToUse();
            // If no installation exists for the language, there is no download step and the
            // language is set directly.
            Installation installation = DlcManager.Instance.mInstallations.Where(candidate => candidate.language == language).FirstOrDefault();
            if (installation != null && (installation.state == Installation.State.Validating || installation.state == Installation.State.Failed))
            {
                if (!await DownloadDlcFont(cancellationToken, installation)) return false;
            }

            SetLanguageResult result = await Localization.SetLanguage(language, retryOnNetworkError:false);
            if (cancellationToken.IsCancellationRequested) return false;

            // Being offline counts as done even when SetLanguage failed, so only online failures
            // loop.
            if (result == SetLanguageResult.SUCCESS || !WebServicesManager.hasInternetConnection)
                return true;

            InternetRequired internetRequired = new InternetRequired();
            await internetRequired.Execute(cancellationToken);

            // Restarts from the language lookup, so each online failure costs one dialog and one
            // more full attempt.
            return await Execute(cancellationToken);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private async Task<bool> DownloadDlcFont(
            System.Threading.CancellationToken cancellationToken,
            Manhattan.Installation installation
        )
        {
            Log.Custom(@"login", @"UI_Login", @"DownloadDlcFont");

            // Reported as 0 on a first-pass success and as 1 after any failed pass.
            bool isRetry = false;
            bool contentUpdated = false;
            Manhattan.Installation current = installation;

            for (;;)
            {
                if (cancellationToken.IsCancellationRequested) return false;

                DownloadManager.instance.requestContentSet(current.fileIDs);
                // A cancelled token makes this await throw TaskCanceledException instead of
                // returning false.
                await Task.Delay(100, cancellationToken);
                contentUpdated = await DownloadManager.instance.AsyncUpdateContentRequestList();

                if (cancellationToken.IsCancellationRequested) return false;
                if (contentUpdated)
                    await new WaitUntil(DownloadManager.instanceExists);

                // Completeness is checked against the installation passed in, while the request
                // above uses current.
                if (!installation.fileIDs.All(DownloadManager.instance.isContentFullyLoaded))
                {
                    Log.Error(@"DLC", @"Failed to download {0}", installation.name);
                    var internetRequired = new InternetRequired();
                    await internetRequired.Execute(cancellationToken);
                }
                else
                {
                    // Fetched again by name so the state reflects the finished download; null or a
                    // state other than Ready ends with false and no reload.
                    current = DlcManager.Instance.GetInstallation(installation.name);
                    if (current == null)
                        return false;
                    if (current.state != Installation.State.Ready)
                    {
                        Log.Error(@"DLC", @"Invalid state after DlcHandler::downloadDlcFonts(): {0}", current.state);
                        return false;
                    }
                    
                    current.Install();
                    
                    Game.TrackDlcEvent(true, current, isRetry ? 1L : 0L);
                    
                    DlcManager.Instance.RefreshInstallations(true);
                    break;
                }

                isRetry = true;
            }

            Game.EnqueueEvent(EventIDs.RELOAD_GAME);
            return true;
        }
    }
}
