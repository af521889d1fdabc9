using Game.Items;
using Game.Utils;
using Newtonsoft.Json;
using System.Collections.Generic;
using System.Linq;

namespace Game.SaveData
{
    public class InventorySaveData : BaseSaveData
    {
        private Dictionary<IInventoryItem, Pint> items = new Dictionary<IInventoryItem, Pint>();
        /// <summary>
        /// Interface-typed keys can't round-trip as JSON names, so a custom converter handles this
        /// dictionary, writing each item by its class and id.
        /// </summary>
        [JsonProperty("items")]
        [JsonConverter(typeof(DictionaryJsonConverter), typeof(Game.Utils.JsonConverters.InventoryItemConverter))]
        public Dictionary<IInventoryItem, Pint> Items
        {
            get
            {
                return this.items;
            }
            set
            {
                this.items = value ?? new Dictionary<IInventoryItem, Pint>();
            }
        }

        /// <summary>
        /// Sets the item's amount to value (or keeps its amount when value is null), then moves it
        /// by offset. An item whose amount reaches zero or less leaves the inventory.
        /// </summary>
        public void SetItem(IInventoryItem item, int? value = null, int offset = 0)
        {
            int amount = (value ?? (this.items.TryGetValue(item, out Pint held) ? held : 0)) + offset;
            if (amount > 0)
                this.items[item] = amount;
            else
                this.items.Remove(item);
        }

        /// <summary>
        /// Empties the inventory.
        /// </summary>
        public void Reset()
        {
            this.items = new Dictionary<IInventoryItem, Pint>();
        }

        /// <summary>
        /// Two inventories are equal when they hold the same items in the same amounts.
        /// </summary>
        public static bool operator ==(InventorySaveData a, InventorySaveData b)
        {
            if (ReferenceEquals(a, b))
                return true;
            if (a is null || b is null || a.items.Count != b.items.Count)
                return false;
            return a.items.All(entry => b.items.TryGetValue(entry.Key, out Pint amount) && (int)amount == (int)entry.Value);
        }

        public static bool operator !=(InventorySaveData a, InventorySaveData b) => !(a == b);

        public override bool Equals(object obj) => obj is InventorySaveData other && this == other;

        public override int GetHashCode() => this.items.Count;
    }
}
