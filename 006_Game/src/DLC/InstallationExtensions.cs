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
        /// Completes on the first OnFinished event raised after this call, so an earlier event is
        /// missed. Cancelling the token makes the await throw an OperationCanceledException.
        /// </summary>
        public static async Task WaitForCompletionAsync(this Installation installation, CancellationToken cancellationToken = default(CancellationToken))
        {
            EventPattern<Installation.FinishedEventData> finished = await Observable
                .FromEventPattern<Installation.FinishedEventData>(
                    h => installation.OnFinished += h,
                    h => installation.OnFinished -= h)
                .FirstAsync()
                .ToTask(cancellationToken);

            Installation.FinishedEventData eventData = finished.EventArgs;
            // A failed Result is thrown; success and cancellation return.
            if (eventData.IsFailed)
            {
                throw new Exception($"[DLCEnumerator] install [{installation.Assets}] error {eventData.Result.Code} : {eventData.Result.Description}");
            }
        }
    }
}
