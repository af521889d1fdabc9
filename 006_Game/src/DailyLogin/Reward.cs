using System;
using Game.DataTables;
using Game.Rewards;

namespace Game.DailyLogin
{
    /// <summary>
    /// A reward known by its name only (a server's gift): the name of a currency is a currency,
    /// any other name a resource. Its target path names the balance or resource it adds to.
    /// </summary>
    public class Reward : IReward
    {
        public string Id { get; private set; }
        public RewardTypes Type { get; private set; }
        public string TargetPath { get; private set; }

        public static Reward FromRewardName(string name) => new Reward
        {
            Id = name,
            Type = Enum.TryParse(name, out CurrencyType _) ? RewardTypes.Currency : RewardTypes.Resource,
            TargetPath = name,
        };
    }
}
