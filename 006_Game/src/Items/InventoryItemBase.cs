namespace Game.Items
{
    using System.Diagnostics.CodeAnalysis;
    using Game.Inventories;
    using Game.Rewards;

    /// <summary>
    /// Item that serves as base when implementing new items.
    /// </summary>
    public abstract class InventoryItemBase : IInventoryItem
    {
        /// <summary>
        /// This field is read only through the protected Inventory property. All three localisation
        /// ids are fixed to LocId.None for every derived item.
        /// </summary>
        private Inventory inventory;

        /// <inheritdoc />
        public abstract string Id { get; }

        /// <inheritdoc />
        public Ixtarex.Engine.LocId NameLocId => Ixtarex.Engine.LocId.None;

        /// <inheritdoc />
        public Ixtarex.Engine.LocId ShortDescLocId => Ixtarex.Engine.LocId.None;

        /// <inheritdoc />
        public Ixtarex.Engine.LocId LongDescLocId => Ixtarex.Engine.LocId.None;

        /// <summary>
        /// Gets the inventory which the components will own.
        /// </summary>
        protected Inventory Inventory => this.inventory;

        /// <summary>
        /// Two items with the same Id are the same item, so that the amounts of a new instance
        /// add up with those the inventory holds.
        /// </summary>
        public override bool Equals(object obj) => obj is IInventoryItem item && item.Id == this.Id;

        public override int GetHashCode() => this.Id?.GetHashCode() ?? 0;
    }
}
