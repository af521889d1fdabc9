/*
 * Sends currency income tracking for one battle-pass reward. Track fills the tracking data from
 * the reward and the game state, then hands it to EconomyManager.
 */
using Game.Tracking.DataClasses;
using Game.Components;
using Game.DataTables;
using Ixtarex.Engine;
using Game.Rewards;

namespace Game.SideProgress.BattlePass
{
    public class Tracking
    {
        private readonly TrackingData trackingData;

        public Tracking(TrackingData trackingData)
        {
            this.trackingData = trackingData;
        }

        public Tracking(Reward reward)
            : this(new TrackingData(reward))
        {
        }

        public void Track()
        {
            // The fields must be filled before the send, because the arguments object carries
            // them.
            trackingData.Init();
            EconomyManager.TrackCurrencyItemIncome(trackingData);
        }
    }
}
