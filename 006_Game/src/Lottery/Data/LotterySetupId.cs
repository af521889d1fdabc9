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
    }
}
