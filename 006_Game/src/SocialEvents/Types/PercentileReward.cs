/*
 * Leaderboard reward tiers as the server sends them. Each tier has gifts JSON under "gifts" plus
 * either a rank range with a minimum score or a percentile. The JObject constructors read these
 * fixed keys and pass the values to the typed constructors.
 */
using System.Collections.Generic;
using System.Diagnostics.Contracts;
using System.Runtime.CompilerServices;
using Game.Rewards;
using Newtonsoft.Json.Linq;

namespace Game.SocialEvents.Types
{
    public abstract class LeaderboardReward
    {
        public const string kGifts = "gifts";

        protected LeaderboardReward(JToken gifts)
        {
        }

        private static RewardFacade RewardFacade
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get;
        }

        public IEnumerable<QuantifiedReward> Rewards
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get;
        }
    }

    public class RankedReward : LeaderboardReward
    {
        public const string kRank = "rank";
        /// <summary>
        /// Optional; when it is absent, the tier covers only the single rank under kRank.
        /// </summary>
        public const string kRankTo = "rank_to";
        /// <summary>
        /// Optional; when it is absent, the minimum score is 0.
        /// </summary>
        public const string kMinimumScore = "min_score";

        private readonly int from;

        private readonly int to;

        private readonly int minimumScore;

        /// <summary>
        /// Stores the rank range and minimum score exactly as given.
        /// </summary>
        public RankedReward(JToken gifts, int from, int to, int minimumScore) : base(gifts)
        {
            this.from = from;
            this.to = to;
            this.minimumScore = minimumScore;
        }

        /// <summary>
        /// One tier as the server sends it: the first rank, the last rank (the first when absent)
        /// and the minimum score (0 when absent).
        /// </summary>
        public RankedReward(JObject reward)
            : this(reward[kGifts], reward.Value<int>(kRank), reward.Value<int?>(kRankTo) ?? reward.Value<int>(kRank), reward.Value<int?>(kMinimumScore) ?? 0)
        {
        }

        /// <summary>
        /// For {"rank":4,"rank_to":10}, From is 4, To is 10 and MinimumScore is 0; for {"rank":1},
        /// From and To are both 1.
        /// </summary>
        public int From
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get => from;
        }

        public int To
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get => to;
        }

        public int MinimumScore
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get => minimumScore;
        }
    }

    public class PercentileReward : LeaderboardReward
    {
        public const string kPercentile = "percentile";

        private readonly int percentile;

        /// <summary>
        /// Stores the percentile exactly as given.
        /// </summary>
        public PercentileReward(JToken gifts, int percentile) : base(gifts)
        {
            this.percentile = percentile;
        }

        /// <summary>
        /// One tier as the server sends it, its percentile under kPercentile.
        /// </summary>
        public PercentileReward(JObject reward) : this(reward[kGifts], reward.Value<int>(kPercentile))
        {
        }

        /// <summary>
        /// For {"percentile":10}, this returns 10.
        /// </summary>
        public int Percentile
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get => percentile;
        }
    }
}
