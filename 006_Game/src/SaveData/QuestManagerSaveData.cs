/*
 * Stores quests in two maps: ongoing quests keyed by string, and finished quests mapping a key to
 * an integer.
 */
using System.Collections.Generic;
using Game.Scripts.Quests;
using Newtonsoft.Json;

namespace Game.SaveData
{
    public class QuestManagerSaveData : BaseSaveData
    {
        /// <summary>
        /// ItemConverterType applies QuestConverter to each Quest value, not to the keys.
        /// </summary>
        [JsonProperty("ongoingQuests", ItemConverterType = typeof(Game.Utils.JsonConverters.QuestConverter))]
        public Dictionary<string, Quest> OngoingQuests { get; set; } = new Dictionary<string, Quest>();

        [JsonProperty("finishedQuests")] 
        public Dictionary<string, int> FinishedQuests { get; set; } = new Dictionary<string, int>();
    }
}
