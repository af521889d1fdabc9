/*
 * Defines a synchronous command around unclaimed battle-pass rewards. It holds a queue of
 * QuantifiedReward entries and reads battle-pass data on demand.
 */
using Game.SideProgress;
using Game.SideProgress.BattlePass;
using Ixtarex.Engine.UI.Diagnostics;
using System.Collections.Generic;
using UserInterface;
using UserInterface.Commands;
using UserInterface.Screens;
using Game.Rewards;
using Game.Components;
using Ixtarex.Util;

namespace UserInterface.MainMenuCommands
{
    public class ShowUnclaimedBattlePassRewardsCommand : Command
    {
        /// <summary>
        /// A queue hands out its rewards in first-in, first-out order. The field is null until
        /// assigned.
        /// </summary>
        private Queue<QuantifiedReward> unclaimedCharacters;

        private BattlePassDataProvider BattlePassData => Find.First<BattlePassDataProvider>();

        /// <summary>
        /// Static and exposed through the Debug attribute under Popup, so one setting is shared by
        /// every instance.
        /// </summary>
        [Debug("Popup")]
        public static bool ForceClaimRewards { set; private get; }

        public override void Execute()
        {
        }

        private void FilterCharactersIfAny(List<QuantifiedReward> rewards)
        {
        }
    }
}
