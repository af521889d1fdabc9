using System.Collections.Generic;
using System.Runtime.CompilerServices;
using Game.Rewards;
using Game.Scripts;
using Game.Scripts.Events;
using Game.Tracking;
using Game.Tracking.DataClasses;
using Ixtarex.Engine;
using Newtonsoft.Json.Linq;

namespace Game.Online
{
    public class TransactionHandler : Component
    {
        private const string kAdsSource = "ads";
        
        /// <summary>
        /// Getter-only and set here, so the set is never null or replaced; a HashSet stores each
        /// transaction id once.
        /// </summary>
        public HashSet<string> TransactionsBeeingHandled 
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get;
        } = new HashSet<string>();

        /// <summary>
        /// Being async void, this can't be awaited, and an exception thrown after an await does not
        /// reach the caller.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private async void OnTransactionFinished(string entryId, string ecommTransactionId, int errorCode, string errorMessage, string errorString)
        {
        }
        
        [MethodImpl(MethodImplOptions.NoInlining)]
        private void TrackRewards(IReadOnlyList<QuantifiedReward> rewards, string ecommTransactionId, TransactionType transactionType)
        {
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private void FillTrackingArgs(CurrencyItemIncomeArgs trackingArgs, int index, GameTrackingComponent.ItemName trackingItem, int amount)
        {
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private void TrackIAPRefund(SyncTransactionResult syncResult)
        {
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private void FillRefundTrackingArgs(IAPRefundArgs refundArgs, int index, GameTrackingComponent.ItemName trackingItem, int amount)
        {
        }
        
        [MethodImpl(MethodImplOptions.NoInlining)]
        public void HandlePendingTransactions(NetworkMessage message)
        {
        }

        /// <summary>
        /// Same async void rule as OnTransactionFinished: callers can't await it or catch its later
        /// exceptions.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private async void HandlePendingTransaction(JToken pendingTransaction)
        {
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public void AddPendingIapTransaction(string transactionId, string entryId)
        {
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public void AddPendingDynamicGiftTransaction(string transactionId)
        {
            AddPendingTransaction(TransactionType.DynamicGift, transactionId);
        }

        private readonly Dictionary<TransactionType, List<string>> pendingTransactions = new Dictionary<TransactionType, List<string>>();

        private void AddPendingTransaction(TransactionType transactionType, string transactionId)
        {
            if (!pendingTransactions.TryGetValue(transactionType, out var transactionIds))
            {
                pendingTransactions[transactionType] = transactionIds = new List<string>();
            }

            transactionIds.Add(transactionId);
        }

        /// <summary>
        /// The ids of the transactions of the type added as pending.
        /// </summary>
        public IEnumerable<string> GetPendingTransactions(TransactionType transactionType)
        {
            return pendingTransactions.TryGetValue(transactionType, out var transactionIds) ? transactionIds : new List<string>();
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private void TrackRewards(IReadOnlyList<QuantifiedReward> rewards)
        {
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private void TrackReward(QuantifiedReward reward)
        {
        }

        /// <summary>
        /// Members take 0, 1 and 2 in declaration order; inserting or reordering members changes
        /// the values of existing ones.
        /// </summary>
        public enum TransactionType
        {
            Iap,        
            Ad,
            DynamicGift
        }
    }

}
