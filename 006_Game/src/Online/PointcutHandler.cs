/*
 * Carries pointcut gifts as PointcutData, which holds rewards, a message and a kind.
 * PointcutHandler reports a gift to tracking and then hands its rewards to the reward system.
 */
using System;
using System.Collections.Generic;
using System.Runtime.CompilerServices;
using Game.Components;
using Game.Rewards;
using Game.Scripts;
using Game.Scripts.Events;
using Game.Tracking;
using Ixtarex.Engine;

namespace Game.Online
{
    public class PointcutData
    {
        public List<QuantifiedReward> rewards;
        public string message;
        public PointcutType pointcutType;

        [MethodImpl(MethodImplOptions.NoInlining)]
        public PointcutData(List<QuantifiedReward> rewards, string message, PointcutType pointcutType)
        {
            // The list is stored by reference, not copied, so later changes the caller makes to it
            // show here.
            this.rewards = rewards;
            this.message = message;
            this.pointcutType = pointcutType;
        }
    }

    public class PointcutHandler : Component
        {
        Queue<PointcutData> pointcutData;
        public event Action OnPointcutArrived;
    
        [MethodImpl(MethodImplOptions.NoInlining)]
        public void HandlePointcuts(NetworkMessage msg)
        {
        }
    
        [MethodImpl(MethodImplOptions.NoInlining)]
        public void TrackAndClaimGift(List<QuantifiedReward> rewards, string itemName, int itemQuantity)
        {
            // Tracking comes first and is skipped when no GameTrackingComponent is found; the
            // event is tagged with the source pointcut.
            Find.First<GameTrackingComponent>()?.EventRewardReceived(itemName, itemQuantity, "pointcut");
            Find.First<RewardFacade>().ProcessRewards(rewards);
        }
    }
}
