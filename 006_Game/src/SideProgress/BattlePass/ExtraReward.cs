/*
 * A premium-track reward that calls ClaimPressed before the base claim. ClaimPressed must be set,
 * or Claim throws NullReferenceException.
 */
using System;

namespace Game.SideProgress.BattlePass
{
    public class ExtraReward : RewardQuantified
    {
        public Action ClaimPressed;

        public ExtraReward(int order) : base(order)
        {
        }

        public override void Claim()
        {
            ClaimPressed();
            base.Claim();
        }
    }
}
