/*
 * Tracks whether the online component is ONLINE with at least one pending DynamicGift transaction,
 * and calls Execute each time that becomes true. Only the connection status event drives the
 * check, so a transaction that becomes pending while the status stays the same is noticed at the
 * next status change. Dispose sets a flag and unsubscribes, and the handler also unsubscribes
 * itself whenever it sees that flag.
 */
using System.Runtime.CompilerServices;
using System.Threading.Tasks;
using System;
using System.Linq;
using Game.Components;
using Game.Online;
using UserInterface.Commands;

namespace UserInterface.MainMenuCommands
{
    public class HandlePendingDynamicGiftTransactions : AsyncCommand, IDisposable
    {
        private readonly EasyOnlineComponent easyOnline;
        private readonly TransactionHandler transactionHandler;

        /// <summary>
        /// The flag starts false, so the first status change that finds gifts pending triggers
        /// Execute.
        /// </summary>
        private bool canExecute;
        private bool disposed;

        public HandlePendingDynamicGiftTransactions()
        {
            easyOnline = Find.First<EasyOnlineComponent>();
            transactionHandler = easyOnline.transactionHandler;

            easyOnline.OnConnectionStatusChanged += ConnectionStatusChanged;
        }

        public void Dispose()
        {
            disposed = true;

            easyOnline.OnConnectionStatusChanged -= ConnectionStatusChanged;
        }

        /// <summary>
        /// A notification that arrives after Dispose still runs the check once; the handler then
        /// removes itself again.
        /// </summary>
        private void ConnectionStatusChanged(EasyOnlineComponent.EConnectionStatus connectionStatus)
        {
            UpdateStatus();

            if(disposed)
            {
                easyOnline.OnConnectionStatusChanged -= ConnectionStatusChanged;
            }
        }

        protected void UpdateStatus()
        {
            var newCanExecute = easyOnline.ConnectionStatus == EasyOnlineComponent.EConnectionStatus.ONLINE
                                && transactionHandler.GetPendingTransactions(TransactionHandler.TransactionType.DynamicGift).Any();

            // A change to false is stored without any call, so Execute follows only a
            // false-to-true edge.
            if (newCanExecute == canExecute)
            {
                return;
            }

            canExecute = newCanExecute;

            if (canExecute)
            {
                Execute();
            }
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public override async Task ExecuteAsync()
        {
        }
    }
}
