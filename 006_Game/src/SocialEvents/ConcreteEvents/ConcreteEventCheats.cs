/*
 * Debug-menu cheats for running social events, grouped in one nested class per event type. Each
 * cheat looks up the live event through SEMComponent's running events on every access, caches
 * nothing, and then acts on that event's Scoring or Rewarding. The collection saga cheats also
 * build dictionaries of selectable values sized from the event's milestone list.
 */
using System.Collections.Generic;
using System.Linq;
using Game.Rewards;
using Game.SocialEvents.Rewarding;
using Game.SocialEvents.Scoring;
using Ixtarex.Engine.UI.Diagnostics;
using MathUtils = Ixtarex.Engine.MathUtils;

namespace Game.SocialEvents.ConcreteEvents
{
    public partial class ConcreteEventCheats
    {
        /// <summary>
        /// The running event of the given type; null when none runs.
        /// </summary>
        private static T GetInstanceOfType<T>() where T : SocialEvent =>
            Game.Components.Find.First<SEMComponent>()?.RunningEvents.OfType<T>().FirstOrDefault();

        public class CollectionSagaMapEventCheats
        {
            private static CollectionSagaMapEvent CollectionSagaMapEventInstance => GetInstanceOfType<CollectionSagaMapEvent>();

            [Debug("Events")]
            public static void CollectionSagaMapEventClaimAllUnclaimedRewards()
            {
                // Requires a running CollectionSagaMapEvent, because otherwise the lookup returns
                // null and this member access throws NullReferenceException.
                CollectionSagaMapEventInstance.Rewarding.ClaimAllUnclaimedRewards();
            }
            
            /// <summary>
            /// The parameter attribute names ScoreCheatValues, the property below that lists the
            /// amounts offered, and the chosen value is passed straight to AddScore.
            /// </summary>
            [Debug("Events")]
            public static void CollectionSagaMapEventScore([DebugMethodParam("ScoreCheatValues")] int value)
            {
                CollectionSagaMapEvent socialEvent = CollectionSagaMapEventInstance;
                TileCollectScoring scoring = socialEvent.Scoring;
                scoring.AddScore(value);
            }
            
            /// <summary>
            /// Keys and values are multiples of 100 counting up from 0. With a highest
            /// RequiredTokens of 250, the count is CeilToInt(2.5) + 1 = 4, giving 0, 100, 200 and
            /// 300, so the top entry reaches at least the last milestone.
            /// </summary>
            public static Dictionary<string, object> ScoreCheatValues =>
                Enumerable.Range(0, ScoreCheatValuesCount)
                    .ToDictionary(x => (x * 100).ToString(), x => (object)(x * 100));
            
            /// <summary>
            /// Offers 1 through the milestone count, so with no milestones the dictionary is empty.
            /// </summary>
            public static Dictionary<string, object> ClaimsCountCheatValues =>
                Enumerable.Range(0, ClaimsCountCheatValuesCount)
                    .ToDictionary(x => (x + 1).ToString(), x => (object)(x + 1));
            
            private static int ScoreCheatValuesCount
            {
                get
                {
                    var max = CollectionSagaMapEventInstance.Rewarding.Milestone.Max(x => x.RequiredTokens);
                    // The + 1 accounts for the 0 entry, so an exact multiple such as 300 yields 0
                    // through 300 inclusive.
                    return MathUtils.CeilToInt(max / 100f) + 1;
                }
            }
            
            private static int ClaimsCountCheatValuesCount => CollectionSagaMapEventInstance.Rewarding.Milestone.Count;
        }
        
        public class BattlePassProgressEventCheats
        {
            private static BattlePassProgressEvent BattlePassProgressEventInstance => GetInstanceOfType<BattlePassProgressEvent>();
        }
    }
}
