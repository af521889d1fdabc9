using Game.SaveData;
using Game.SocialEvents.TemplateReaders;

namespace Game.Rewards
{
    /// <summary>
    /// A reward paired with the amount to grant; TransactionReward defaults to false unless set
    /// through the full constructor.
    /// </summary>
    public class QuantifiedReward : ISEMTemplateReadable
    {
        public IReward Reward { get; private set; }
        public int Amount { get; private set; }
        public bool TransactionReward { get; private set; }

        /// <summary>
        /// Where the reward comes from; None unless given through its constructor.
        /// </summary>
        public enums.GameSource GameSource { get; private set; }

        public QuantifiedReward() { }

        public QuantifiedReward(IReward reward, int amount, bool transactionReward = false)
        {
            Reward = reward;
            Amount = amount;
            TransactionReward = transactionReward;
        }

        public QuantifiedReward(IReward reward, int amount, enums.GameSource gameSource)
        {
            Reward = reward;
            Amount = amount;
            GameSource = gameSource;
        }

        /// <summary>
        /// Takes the amount from the reward itself, and TransactionReward stays false.
        /// </summary>
        public QuantifiedReward(IReward reward)=>
            (Reward, Amount) = (reward, reward.Amount);

        /// <summary>
        /// Gives the player this reward's amount; the source and the income criteria are the
        /// tracking's, which the reward managers report themselves.
        /// </summary>
        public void Receive(object source, Tracking.GameTrackingComponent.IncomeCriteria incomeCriteria) => Reward.Receive(Amount);

        /// <summary>
        /// The reward's name (a gift's, as the server names it).
        /// </summary>
        public string Name { get; set; }

        /// <summary>
        /// Where a reward known by its name is kept and the balance or resource it adds to; other
        /// rewards have no target path.
        /// </summary>
        public RewardTypes Type => (Reward as Game.DailyLogin.Reward)?.Type ?? default;
        public string TargetPath => (Reward as Game.DailyLogin.Reward)?.TargetPath;

        /// <summary>
        /// The gifts of a server's message: an object of reward names and amounts, each amount read
        /// by the converter; null when there are none.
        /// </summary>
        public static System.Collections.Generic.List<QuantifiedReward> FromToken(Newtonsoft.Json.Linq.JToken gifts, System.Func<Newtonsoft.Json.Linq.JToken, int> amount) =>
            gifts is Newtonsoft.Json.Linq.JObject named
                ? new System.Collections.Generic.List<QuantifiedReward>(System.Linq.Enumerable.Select(named.Properties(), gift => new QuantifiedReward(Game.DailyLogin.Reward.FromRewardName(gift.Name), amount(gift.Value)) { Name = gift.Name }))
                : null;
    }
}
