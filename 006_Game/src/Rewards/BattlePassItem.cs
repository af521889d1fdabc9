/*
 * One shared inventory item whose id is the constant Name, created on the first read of Instance
 * and reused afterwards.
 */
using Game.Items;

namespace Game.Rewards
{
    public class BattlePassItem : InventoryItemBase
    {
        public new const string Name = "SideProgressBattlePass";
        public override string Id => Name;
        private static BattlePassItem instance;
        public static BattlePassItem Instance => instance ?? (instance = new BattlePassItem());
    }
}
