/*
 * Loads the reward pool rows of a photo wall segment from the named table; a null or empty name
 * leaves RewardPoolData null.
 */
using System.Collections.Generic;
using Game.DailyLogin;
using Game.DataTables;

namespace Game.PhotoWall
{
    public class PhotoWallSegmentReward
    {
        public RewardImageData ImageData { get; }
        public IReadOnlyList<RewardPoolData> RewardPoolData { get; }

        public PhotoWallSegmentReward(string rewardPoolTableName)
        {
            if(string.IsNullOrEmpty(rewardPoolTableName))
                return;
            GameLevelDataLoader.LoadFromCrmTable(rewardPoolTableName, out List<RewardPoolData> rows);
            RewardPoolData = rows;
        }
    }
}
