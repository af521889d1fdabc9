/*
 * A chest-content tooltip bubble subclass with no behaviour of its own; rewards and position pass
 * unchanged to the base constructor.
 */
using System.Collections.Generic;
using Game.Rewards;

namespace UserInterface.MovieClips
{
    public class LeaderboardChestContentTooltipBubble : ChestContentTooltipBubble
    {
        public LeaderboardChestContentTooltipBubble(List<QuantifiedReward> quantifiedRewards, float X = 0f, float Y = 0f) : base(quantifiedRewards, X, Y)
        {
        }
    }
}
