namespace Game.DataTables
{
    /// <summary>
    /// The milestone rewards of a post-progress pattern: their kind and the table that lists them.
    /// </summary>
    public class MilestoneReward
    {
        public string RewardsType { get; set; }

        public string MilestoneRewardsTable { get; set; }
    }
}
