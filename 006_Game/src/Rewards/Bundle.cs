/*
 * An inventory item whose id is always the fixed string Bundle.
 */
using Game.Items;

namespace Game.Rewards
{
    public class Bundle : InventoryItemBase
    {
        private const string kId = "Bundle";
        public override string Id => kId;
    }
}
