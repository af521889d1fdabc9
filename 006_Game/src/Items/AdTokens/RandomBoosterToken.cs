namespace Game.Items.AdTokens
{
    /// <summary>
    /// RandomBoosterToken used for triggering a random booster at the start of a match.
    /// </summary>
    public class RandomBoosterToken : InventoryItemBase
    {
        /// <summary>
        /// This must equal the Id used for this item in the StartingInventory configuration table.
        /// </summary>
        private const string kId = "random_booster_token";

        /// <inheritdoc />
        public override string Id => RandomBoosterToken.kId;
    }
}
