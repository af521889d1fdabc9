using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.CompilerServices;
using Game.Components;
using Game.DataTables;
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
        
        /// <summary>
        /// The server's pending_transactions messages reach HandlePendingTransactions.
        /// </summary>
        public override void OnStart()
        {
            base.OnStart();
            GetComponent<MessageDispatcherComponent>()?.RegisterHandler("pending_transactions", HandlePendingTransactions);
        }

        /// <summary>
        /// Handles each transaction that the server's message lists as pending.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public void HandlePendingTransactions(NetworkMessage message)
        {
            foreach (JToken pendingTransaction in message.GetParam("transactions") as JArray ?? new JArray())
                HandlePendingTransaction(pendingTransaction);
        }

        /// <summary>
        /// A pending transaction (its id, its entry and the gifts it pays: a currency's name gives
        /// that currency, another name the reward of that name) is handled once: its gifts are
        /// given, it is no longer pending, and the listeners hear its result. Same async void rule
        /// as OnTransactionFinished: callers can't await it or catch its later exceptions.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private async void HandlePendingTransaction(JToken pendingTransaction)
        {
            string transactionId = (string)pendingTransaction["id"];
            if (!TransactionsBeeingHandled.Add(transactionId))
                return;

            var rewards = ((pendingTransaction["gifts"] as JObject)?.Properties() ?? Enumerable.Empty<JProperty>())
                .Select(gift => new QuantifiedReward(Enum.TryParse(gift.Name, out CurrencyType currency) ? new Currency(currency) : (IReward)new RewardPoolData(gift.Name, (int)gift.Value), (int)gift.Value, true)).ToList();
            Find.First<RewardFacade>()?.ProcessRewards(rewards);
            var transactionType = pendingTransactions.FirstOrDefault(pending => pending.Value.Remove(transactionId)).Key;
            TransactionsBeeingHandled.Remove(transactionId);
            Find.First<EventManager>()?.OnTransactionFinishedWithResult?.Invoke(new SyncTransactionResult(rewards) { TransactionID = transactionId }, transactionType, (string)pendingTransaction["entry"], 0, null);
        }

        /// <summary>
        /// The store's transaction waits, pending, for the server to hand it over.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public void AddPendingIapTransaction(string transactionId, string entryId)
        {
            AddPendingTransaction(TransactionType.Iap, transactionId);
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
