/*
 * Save records for lives: LifeManagerSaveData maps each CurrencyType to a LifeSaveData holding
 * generation and infinite-lives times and a failure-queue count, and also keeps a LifeData under
 * the key "Life". The mapped properties have setters but no getters, so Json.NET calls them while
 * loading a save and never writes them out.
 */
using System;
using System.Collections.Generic;
using Game.DataTables;
using Newtonsoft.Json;

namespace Game.SaveData
{
    public class LifeSaveData
    {
        private DateTimeOffset prevLifeGenerationTime;
        
        private DateTimeOffset infiniteLivesBeginTime;

        private DateTimeOffset infiniteLivesEndTime;

        private int loseLifeAtFailureQueue;
            
        [JsonProperty("prevLifeGenerationTime")]
        public DateTimeOffset PrevLifeGenerationTime
        {
            set
            {
            }
        }

        [JsonProperty("infiniteLivesBeginTime")]
        public DateTimeOffset InfiniteLivesBeginTime
        {
            set
            {
            }
        }

        [JsonProperty("infiniteLivesEndTime")]
        public DateTimeOffset InfiniteLivesEndTime
        {
            set
            {
            }
        }

        [JsonProperty("loseLifeAtFailureQueue")]
        public int LoseLifeAtFailureQueue
        {
            set
            {
            }
        }
    }

    public class LifeManagerSaveData : BaseSaveData
    {
        private Dictionary<CurrencyType, LifeSaveData> lives;
        [JsonProperty("Lives")]
        public Dictionary<CurrencyType, LifeSaveData> Lives
        {
            set
            {
            }
        }

        /// <summary>
        /// Starts as a new LifeData, so it is not null when a save has no "Life" key.
        /// </summary>
        [JsonProperty("Life")]
        public LifeData Life { get; set; } = new LifeData();
    }
}
