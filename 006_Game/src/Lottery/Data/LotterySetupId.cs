namespace Game.Lottery.Data
{
    /// <summary>
    /// Wraps a setup id string; only this assembly can construct one.
    /// </summary>
    public class LotterySetupId
    {
        public string Id { get; }

        internal LotterySetupId(string id)
        {
            Id = id;
        }

        /// <summary>
        /// Two ids of the same string are the same setup, as the giver's setups are looked up.
        /// </summary>
        public override bool Equals(object obj) => obj is LotterySetupId other && other.Id == Id;

        public override int GetHashCode() => Id?.GetHashCode() ?? 0;
    }
}
