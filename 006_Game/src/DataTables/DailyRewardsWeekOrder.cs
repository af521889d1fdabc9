/*
 * Carries one WeekReward text, which any class can set but only this class can read.
 */
namespace Game.DataTables
{
    public class DailyRewardsWeekOrder
    {
        public string WeekReward { private get; set; }
    }
}
