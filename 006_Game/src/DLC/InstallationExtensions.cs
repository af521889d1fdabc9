using System;
using System.Reactive;
using System.Reactive.Linq;
using System.Reactive.Threading.Tasks;
using System.Threading;
using System.Threading.Tasks;
using Manhattan;

namespace Game.DLC
{
    public static class InstallationExtensions
    {
        /// <summary>
        /// Completes on the first Finished event raised after this call, so an earlier event is
        /// missed. Cancelling the token makes the await throw an OperationCanceledException.
        /// </summary>
        public static async Task WaitForCompletionAsync(this Installation installation, CancellationToken cancellationToken = default(CancellationToken))
        {
            EventPattern<Installation.FinishedEventData> finished = await Observable
                .FromEventPattern<Installation.FinishedEventData>(
                    h => installation.Finished += h,
                    h => installation.Finished -= h)
                .FirstAsync()
                .ToTask(cancellationToken);

            Installation.FinishedEventData eventData = finished.EventArgs;
            // A null Error means success; otherwise the failure is thrown.
            if (eventData.Error != null)
            {
                throw new Exception($"[DLCEnumerator] install [{installation.AppPack.Name}] error {eventData.Error.ErrorCode} : {eventData.Error.ErrorMessage}");
            }
        }
    }
}
