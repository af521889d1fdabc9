/*
 * A chest-content tooltip bubble with no behaviour of its own: rewards and position go unchanged
 * to the base constructor.
 */
using System.Collections.Generic;
using Game.Rewards;

namespace UserInterface.MovieClips
{
    public class ChestContentTooltipBubbleRight : ChestContentTooltipBubble
    {
        public ChestContentTooltipBubbleRight(List<QuantifiedReward> quantifiedRewards, float X = 0, float Y = 0) : base(quantifiedRewards, X, Y)
        {
        }        
    }
}
