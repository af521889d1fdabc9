namespace Game.Inventories
{
    using System.Collections.Generic;
    using System.Linq;
    using Game.Components;
    using Game.DataTables;
    using Game.Items;
    using Game.Items.AdTokens;
    using Game.Rewards;
    using Game.SaveData;
    using Ixtarex.Aspects;
    using Ixtarex.Engine;
    using Ixtarex.Util;

    /// <summary>
    /// Manages items to be awarded in the players inventory.
    /// </summary>
    public class Inventory : PermanentComponent<InventorySaveData>, IRewardManager, IFastAccess
    {
        /// <summary>
        /// Contains the items on the player inventory.
        /// </summary>
        public IReadOnlyDictionary<IInventoryItem, Pint> Items => this.SaveData.Items;

        /// <summary>
        /// Awards the item to the player inventory adding or updating its possession.
        /// </summary>
        /// <param name="item">The item to be awared.</param>
        /// <param name="amount">The amount to be awared.</param>
        public void AddItem(IInventoryItem item, int amount = 1)
        {
            this.SaveData.SetItem(item, offset: amount);
            this.OnItemAdded?.Invoke(item);
        }

        /// <summary>
        /// Raised after an item has been awarded, with the item.
        /// </summary>
        public event System.Action<IInventoryItem> OnItemAdded;

        /// <inheritdoc />
        public bool TryGiveReward(IReward reward, int amount)
        {
            // A reward that only names an item (a pool's row) gives the item of that id: a token as
            // the starting inventory matches its ids, else the booster of that id.
            IInventoryItem item = reward as IInventoryItem ?? new IInventoryItem[] { new LotteryToken(), new RandomBoosterToken() }.FirstOrDefault(token => token.Id == reward.Id) ?? BoosterButtonOverlay.GetRandomBooster(new[] { reward.Id });
            if (item == null)
                return false;

            this.AddItem(item, amount);
            return true;
        }

        /// <summary>
        /// Whether the avatar can be chosen, as its table row says.
        /// </summary>
        public static bool IsEnable(AvatarData avatar) => avatar.Enable;

        /// <summary>
        /// Removes the item from the player inventory.
        /// </summary>
        /// <param name="item">The item to be removed.</param>
        public void RemoveItem(IInventoryItem item) =>
            this.SaveData.SetItem(item, offset: -1);

        /// <summary>
        /// Removes all instances of this item from the player inventory.
        /// </summary>
        /// <param name="item">The item to be removed.</param>
        public void RemoveAllItem(IInventoryItem item) =>
            this.SaveData.SetItem(item, value: 0);

        /// <summary>
        /// Initialize the inventory with the starting data from the DataTable.
        /// </summary>
        public void InitStartingInventory()
        {
            // Data is reset first because AddItem adds an offset. Without the reset, configured
            // amounts would add to existing counts instead of replacing them.
            this.SaveData.Reset();
            var dataTable = Find.First<ConfigDataTable>();

            var key = "StartingInventory";
            // A missing key falls back to an empty array, which leaves the inventory empty after
            // the reset.
            var startingInventory = dataTable.TryGetValue<StartingInventoryItem[]>(key) ?? new StartingInventoryItem[0];

            foreach (var val in startingInventory)
            {
                switch (val.Id)
                {
                    // Entries are matched by comparing against the Id of a new token instance.
                    // Duplicate ids add up; for example, lottery rows of 2 and 3 give 5.
                    case var _ when val.Id == (new LotteryToken().Id):
                        this.AddItem(new LotteryToken(), val.Amount);
                        break;
                    case var _ when val.Id == (new RandomBoosterToken().Id):
                        this.AddItem(new RandomBoosterToken(), val.Amount);
                        break;
                    default:
                        // Debug.Fail only acts in DEBUG builds. In other builds an unknown id is
                        // skipped silently.
                        System.Diagnostics.Debug.Fail($"InventoryItem key: {val.Id} not found!");
                        break;
                }
            }
        }

        /// <inheritdoc />
        public override void OnStart()
        {
            base.OnStart();

            // Gets values for starting inventory from DataTables only when creating a new SaveData
            if (this.SaveData == new InventorySaveData())
            {
                // This runs only when the loaded data equals a new InventorySaveData under that
                // type's == operator.
                this.InitStartingInventory();
            }
        }

        /// <summary>
        /// This nested class extracts data from DataTable for StartingInventory.
        /// </summary>
        private class StartingInventoryItem
        {
            /// <summary>
            /// Gets or sets id of item to award.
            /// </summary>
            public string Id { set; get; }

            /// <summary>
            /// Gets or sets amount to award.
            /// </summary>
            public int Amount { set; get; }
        }
    }
}
