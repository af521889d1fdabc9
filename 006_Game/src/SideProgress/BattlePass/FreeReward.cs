/*
 * A free-track reward that calls ClaimPressed before the base claim. ClaimPressed must be set, or
 * Claim throws NullReferenceException.
 */
using System;

namespace Game.SideProgress.BattlePass
{
    public class FreeReward : RewardQuantified
    {
        public Action ClaimPressed;

        public FreeReward(int order) : base(order)
        {
        }

        public override void Claim()
        {
            ClaimPressed();
            base.Claim();
        }
    }
}
