using Game.Items;
using Game.Utils;
using Newtonsoft.Json;
using System.Collections.Generic;

namespace Game.SaveData
{
    public class InventorySaveData : BaseSaveData
    {
        private Dictionary<IInventoryItem, Pint> items;
        /// <summary>
        /// Interface-typed keys can't round-trip as JSON names, so a custom converter handles this
        /// dictionary.
        /// </summary>
        [JsonProperty("items")]
        [JsonConverter(typeof(DictionaryJsonConverter))]
        public Dictionary<IInventoryItem, Pint> Items
        {
            set
            {
            }
        }
    }
}
