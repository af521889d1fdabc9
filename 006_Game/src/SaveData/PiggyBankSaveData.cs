/*
 * Piggy bank save record: accumulated gold, a reset time, and flags for the claimed reward, the
 * first milestone and the maximum notification, all as write-only properties that are set when a
 * save loads.
 */
using System;
using Newtonsoft.Json;

namespace Game.SaveData
{
    public class PiggyBankSaveData : BaseSaveData
    {
        private Pint accumulatedGold;
        private DateTimeOffset resetDateTime;
        private bool rewardClaimed;
        private bool firstTimeMileStoneReached;
        private bool maximumNotificationShown;

        /// <summary>
        /// NullValueHandling.Ignore makes Json.NET skip a null JSON value here instead of passing
        /// null to the setter.
        /// </summary>
        [JsonProperty(NullValueHandling = NullValueHandling.Ignore)]
        public Pint AccumulatedGold
        {
            set
            {
            }
        }

        public DateTimeOffset ResetDateTime
        {
            set
            {
            }
        }

        public bool RewardClaimed
        {
            set
            {
            }
        }

        public bool FirstTimeMileStoneReached
        {
            set
            {
            }
        }

        public bool MaximumNotificationShown
        {
            set
            {
            }
        }
    }
}
