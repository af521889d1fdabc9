/*
 * Parses a leaderboard's award tiers into percentile and rank lists, from either an array of tier
 * objects or an object of named sections, and records the ranking direction.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.CompilerServices;
using Ixtarex.Logs;
using Newtonsoft.Json.Linq;

namespace Game.SocialEvents.Types
{
	/// <summary>
	/// Accepts either a JSON array of tier objects or an object holding "awards_by_percentile" and
	/// "awards_by_rank" sections; no awards (a tournament without rewards) give no tiers.
	/// </summary>
	public class LeaderboardRewards
	{
		public IReadOnlyList<PercentileReward> ByPercentile { [MethodImpl(MethodImplOptions.NoInlining)] get; }
		public IReadOnlyList<RankedReward> ByRank { [MethodImpl(MethodImplOptions.NoInlining)] get; }
		/// <summary>True when the leaderboard ranks higher scores first.</summary>
		public bool Descending { get; }

		/// <summary>
		/// Descending is set only by this constructor; the single-argument one leaves it false.
		/// </summary>
		public LeaderboardRewards(JToken awards, bool descending) : this(awards)
		{
			Descending = descending;
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public LeaderboardRewards(JToken awards)
		{
			// Each tier goes into a list by its key: one with the percentile key becomes a
			// PercentileReward, one with the rank key a RankedReward, and one with both appears in
			// both lists.
			if (awards is JArray array)
			{
				ByPercentile = array.Cast<JObject>()
					.Select(
						jo =>
						{
							if (!jo.ContainsKey(PercentileReward.kPercentile))
								return null;

							return new PercentileReward(jo);
						}
					).Where(x => x is object).ToList();

				ByRank = array.Cast<JObject>()
					.Select(
						jo =>
						{
							if (!jo.ContainsKey(RankedReward.kRank))
								return null;

							return new RankedReward(jo);
						}
					).Where(x => x is object).ToList();
			}
			else
			{
				// A missing section gives an empty list; an entry whose factory throws is logged
				// by its key and skipped while the rest are kept.
				static IReadOnlyList<TReward> GenerateRewards<TReward>(
					JObject rewards,
					Func<JObject, TReward> rewardFactory
				)
				{
					var generatedRewards = new List<TReward>();

					if (rewards is null)
						return generatedRewards;

					foreach (var pair in rewards)
					{
						var key = pair.Key;

						try
						{
							var reward = rewardFactory((JObject) pair.Value);
							generatedRewards.Add(reward);
						}
						catch (Exception e)
						{
							Log.Error(nameof(Game), $"Exception while parsing reward '{key}': {e}");
						}
					}

					return generatedRewards;
				}

				ByPercentile = GenerateRewards(awards?["awards_by_percentile"] as JObject, jo => new PercentileReward(jo));
				ByRank = GenerateRewards(awards?["awards_by_rank"] as JObject, jo => new RankedReward(jo));
			}
		}
	}
}
