namespace Game.Items.AdTokens
{
    /// <summary>
    /// Loterry item used for registering a play for the end of day Lottery.
    /// </summary>
    public class LotteryToken : InventoryItemBase
    {
        /// <summary>
        /// This must equal the Id used for this item in the StartingInventory configuration table.
        /// </summary>
        private const string kId = "lottery_token";

        /// <inheritdoc />
        public override string Id => LotteryToken.kId;
    }
}
