using System;
using System.Collections.Generic;
using Game.DataTables;
using Ixtarex.Engine;

namespace Game.Components.CampaignMap
{
    /// <summary>
    /// Named inventories: sets of ids and keyed values, with handlers told when POIs are added to
    /// an inventory.
    /// </summary>
    public class InventoryManager : Component
    {
        public static InventoryManager Instance => Find.First<InventoryManager>();

        public Dictionary<string, Store> Inventories { get; } = new Dictionary<string, Store>();

        public Store this[string name]
        {
            get
            {
                if (!Inventories.TryGetValue(name, out var store)) Inventories[name] = store = new Store();
                return store;
            }
        }

        public void AddInventory(string name, Action<List<CampaignDataTable.PoiData>> onPoisAdded)
        {
            this[name].OnPoisAdded += onPoisAdded;
        }

        /// <summary>
        /// A new list holding the items, so a property set to it sees a new value.
        /// </summary>
        public List<object> Instantiate(List<object> items)
        {
            return new List<object>(items);
        }

        public class Store : HashSet<string>
        {
            private readonly Dictionary<string, Vector3> values = new Dictionary<string, Vector3>();

            public event Action<List<CampaignDataTable.PoiData>> OnPoisAdded;

            public Vector3 this[string key]
            {
                get => values.TryGetValue(key, out var value) ? value : default;
                set => values[key] = value;
            }
        }
    }
}
