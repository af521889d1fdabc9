/*
 * Exposes battle-pass state as a component. A purchase is passed to the IBattlePassDataProvider
 * instances that Components.For visits. The update loop raises EventEnded at most once per active
 * event after it completes. A state change goes to a single local-event provider. OnStart caches
 * the SEMComponent, and OnStop disposes subscriptions and clears the active id, which also rearms
 * the end notification. ShouldShowBattlePass is the only member the fast-access token map can set.
 */
using System;
using System.Collections.Generic;
using Ixtarex.Aspects;
using Ixtarex.Engine;
using Game.Rewards;
using Game.SocialEvents;
using Game.SocialEvents.Rewarding;
using Game.Tracking.DataClasses;
using LocalEvents = Game.SocialEvents.Activities.BattlePass;

namespace Game.SideProgress.BattlePass
{
    public class BattlePassDataProvider : Component, IFastAccess
    {
        private const string battlePassShopCategory = "BattlePass";

        public BattlePassType BattlePassType { get; }

        public string ActiveEventName { get; }

        public QuantifiedReward FreeFeaturedReward { get; }

        public QuantifiedReward PremiumFeaturedReward { get; }

        public string IrisEventIconName { get; }

        public int CollectedTokens { get; }

        public int CollectedTokensForNextTier { get; }

        public int RequiredTokensForNextTier { get; }

        public int PreviousUnlockedItemIndex { get; }

        public int LastUnlockedItemIndex { get; }

        public int UnlockLevel { get; }

        public bool IsBattlePassPurchased { get; }

        public bool IsContentReady { get; }

        public bool IsOfferReady { get; }

        public bool IsEventActive { get; }

        public bool IsEventCheckedByPlayer { get; }

        public bool IsStartedScreenRequired { get; }

        public bool IsUnlocked { get; }

        public bool ShouldShowBattlePass { get; set; }

        public EventState EventState { get; }

        public bool IsEventCompleted { get; }

        public bool IsEventRunning { get; }

        public event EventHandler EventEnded;

        private bool HasActiveId { get; }

        public List<QuantifiedReward> ClaimedEndRewards { get; private set; }

        public string GetActiveID { get; }

        private SEMComponent sem;

        private string activeId;

        private bool endInvoked;

        private IDisposable disposables;

        private static Dictionary<FastTokenKey, int> __FastAccessMap = new Dictionary<FastTokenKey, int>()
{
{new FastTokenKey("ShouldShowBattlePass", 1, typeof(BattlePassDataProvider)), 0},
};

        public void PurchaseBattlePass()
        {
            // An already purchased pass returns here, so other providers are not called again.
            if (IsBattlePassPurchased)
            {
                return;
            }

            // This is a static local, so it captures nothing. It marks purchased every
            // IBattlePassDataProvider that Components.For visits.
            static void MarkPurchased(IBattlePassDataProvider provider) => provider.PurchaseBattlePass();

            Components.For(MarkPurchased);
        }

        public override void OnStart()
        {
            sem = Game.Components.Find.First<SEMComponent>();
        }

        public override void OnStop()
        {
            // A stop with no subscriptions passes through the null-conditional, and clearing the
            // field makes a repeated OnStop skip the dispose.
            disposables?.Dispose();
            disposables = null;

            if (HasActiveId)
            {
                // Resetting the id also clears endInvoked, so the next active event can raise
                // EventEnded again.
                ResetActiveId();
            }
        }

        public override void OnUpdate()
        {
            // EventEnded fires only when there is an active id, the event is completed, the end is
            // not yet raised or claimed, and there is at least one handler. With no handler,
            // endInvoked stays false, so a handler added later still gets one call while the event
            // stays completed.
            if (HasActiveId && IsEventCompleted && !(endInvoked || EventState == EventState.Claimed || EventEnded == null))
            {
                // The flag is set before the invoke, so even a throwing handler does not get
                // called again on the next update.
                endInvoked = true;
                EventEnded.Invoke(this, EventArgs.Empty);
            }
        }

        public void SetEventState(EventState state)
        {
            // The as cast yields null for a provider that lacks the local-event interface.
            static LocalEvents.IBattlePassDataProvider AsLocalProvider(IBattlePassDataProvider provider)
            {
                return provider as LocalEvents.IBattlePassDataProvider;
            }

            // The state reaches one provider at most, the first one the selector accepts.
            Maybe.Just(Components.FirstOrDefaultOfType(AsLocalProvider)).MatchSome(ApplyState);

            void ApplyState(LocalEvents.IBattlePassDataProvider localProvider) => localProvider.SetEventState(state);
        }

        private void ResetActiveId()
        {
            activeId = null;
            endInvoked = false;
        }

        public string ScoreIndicatorTag { get; }

        /// <summary>
        /// Runs at construction, before OnStart, so the visited providers receive whatever
        /// IsUnlocked holds at that moment.
        /// </summary>
        public BattlePassDataProvider()
        {
            void ApplyUnlocked(IBattlePassDataProvider provider)
            {
                provider.IsUnlocked = IsUnlocked;
            }

            Components.For(ApplyUnlocked);
        }

        void IFastAccess.SetFastValue(int token, int level, object value)
        {
            switch(__FastAccessMap[new FastTokenKey(token, level)])
            {
                // The value must be a boxed bool, otherwise the unboxing throws
                // InvalidCastException.
                case 0: { this.ShouldShowBattlePass = (bool)value; break;}
                default: { throw new InvalidFastTokenException(typeof(BattlePassDataProvider), "token"); }
            }
        }
    }
}
