/*
 * Carries one day's daily login reward: its week, day and week type, which outside code can set
 * but not read, the gifts to grant, and image entries for the current and next week.
 */
using System.Collections.Generic;
using Game.Rewards;
using Ixtarex.Engine;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace Game.DailyLogin
{
    public class DailyRewardData
    {
        public int Week { set; private get; }
        public int Day { set; private get; }
        public int WeekType { set; private get; }
        public List<QuantifiedReward> Gifts { set; get; }
        public List<RewardImageData> CurrentWeekRewards { set; get; }
        public List<RewardImageData> NextWeekRewards { set; get; }

    }
}
