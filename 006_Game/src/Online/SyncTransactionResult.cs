/*
 * Describes the outcome of a transaction sync: the rewards granted plus refund, currency, price
 * and id details. Failure is not a flag but one shared instance, FailedResult, which is created on
 * first use with no rewards; success means being any other instance.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.CompilerServices;
using Game.Rewards;
using Game.Scripts.Events;

namespace Game.Online
{
    public class SyncTransactionResult
    {
        public bool IsSuccessful 
        {
            // Compares identity, not content: a result built by the constructor with an empty
            // reward list still counts as successful, and reading this creates the shared failed
            // instance if it does not exist yet.
            [MethodImpl(MethodImplOptions.NoInlining)]
            get => !ReferenceEquals(this, failedResult.Value);
        }
        public bool IsRefunded
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get;
            [MethodImpl(MethodImplOptions.NoInlining)]
            set;
        }
        public string CurrencyCode
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get;
            [MethodImpl(MethodImplOptions.NoInlining)]
            set;
        }
        public string ContentID 
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get;
            [MethodImpl(MethodImplOptions.NoInlining)]
            set;
        }
        public int HardCurrencyRefunded
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get;
            [MethodImpl(MethodImplOptions.NoInlining)]
            set;
        }
        public float PricePaid
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get;
            [MethodImpl(MethodImplOptions.NoInlining)]
            set;
        }
        public string TransactionID
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get;
            [MethodImpl(MethodImplOptions.NoInlining)]
            set;
        }
        public IReadOnlyList<QuantifiedReward> Rewards
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get;
        }
        
        /// <summary>
        /// Lazy in its default mode builds the failed instance once, even under concurrent first
        /// access; its settable properties are shared by every holder of FailedResult.
        /// </summary>
        private static Lazy<SyncTransactionResult> failedResult = new Lazy<SyncTransactionResult>(() => new SyncTransactionResult(Enumerable.Empty<QuantifiedReward>()));

        public static SyncTransactionResult FailedResult 
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get => failedResult.Value;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public SyncTransactionResult(IEnumerable<QuantifiedReward> rewards)
        {
            // ToList copies the sequence, so later changes to the source do not reach Rewards; a
            // null argument throws.
            Rewards = rewards.ToList();
        }
    }
}
