/*
 * A component on inventory save data, registered as a reward manager, that looks up the first
 * Inventory on each read.
 */
using Game.Components;
using Game.DataTables;
using Game.Inventories;
using Game.Items;
using Game.SaveData;
using Ixtarex.Aspects;

namespace Game.Rewards
{
    public class AvatarRewardManager : PermanentComponent<InventorySaveData>, IRewardManager,IFastAccess
    {
        private Inventory Inventory => Find.First<Inventory>();
    }
}
