/*
 * Builds a prefab template name that encodes booster rewards. It starts from "CM_RewardItem" and
 * walks the rewards in the order DynamicRewardsSorter returns. Each booster appends "_", its
 * quantity and a one-character code. A multi-tool reward appends one segment per tool, with the
 * tool quantity multiplied by the reward amount. Other reward kinds add nothing.
 */
using System.Collections.Generic;
using Game.Boosters;
using Game.Rewards;

namespace UserInterface.Screens.DegradingWinStreakEventScreen
{
    public class RewardIconTemplateNameGenerator
    {
        private IReadOnlyCollection<QuantifiedReward> quantifiedRewards;

        /// <summary>
        /// Maps each booster type to its code character. A type missing from the table makes the
        /// indexer throw KeyNotFoundException.
        /// </summary>
        readonly IReadOnlyDictionary<BoosterType, char> BoosterCodeOrder = new Dictionary<BoosterType, char>
        {
            { BoosterType.Rainbow, 'f' },
            { BoosterType.Hand, 'p' },
            { BoosterType.StandardSwapped, 'f' },
            { BoosterType.Hammer, 'h' },
            { BoosterType.HandPlus, 'P' },
            { BoosterType.Missile, 'm' },
            { BoosterType.ExtraMove, 'E' },
            { BoosterType.Stripe, 's' }
        };

        string templateName;

        public IReadOnlyCollection<QuantifiedReward> QuantifiedRewards
        {
            set { quantifiedRewards = value; }
        }

        public string TemplateName
        {
            get { return templateName; }
            private set => templateName = value;
        }

        public void GenerateTemplateName()
        {
            // Reset on each call, so calling again rebuilds the name instead of extending it.
            this.TemplateName = "CM_RewardItem";

            foreach (QuantifiedReward reward in DynamicRewardsSorter.Sort(quantifiedRewards))
            {
                if (reward.Reward is BoosterReward boosterReward)
                {
                    // Uses the booster reward's own quantity, without reward.Amount. Example: two
                    // hammers append "_2h".
                    this.TemplateName += $"_{boosterReward.Quantity}{BoosterCodeOrder[boosterReward.BoosterType]}";
                }
                else if (reward.Reward is MultipleToolsReward multipleReward)
                {
                    foreach (ToolReward toolReward in multipleReward.Rewards)
                    {
                        // Example: amount 3 of a bundle holding 1 missile and 2 stripes appends
                        // "_3m_6s", giving "CM_RewardItem_3m_6s" if that is the only reward.
                        this.TemplateName +=
                            $"_{toolReward.Quantity * reward.Amount}{BoosterCodeOrder[toolReward.BoosterType]}";
                    }
                }
            }
        }
    }
}
