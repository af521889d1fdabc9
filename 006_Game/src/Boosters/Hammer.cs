/*
 * An explosive booster for the hammer: it reports its type and reads its unlock state from the
 * meta unlockables. On use it lowers the hammer inventory by one, tagging the change with a
 * consume source.
 */
using Ixtarex;
using Game.Inventories;
using Game.Localization;
using Game.Utils;
using Newtonsoft.Json;

namespace Game.Boosters
{
    public class Hammer : ExplosiveBoosterComponent
    {
        [global::Ixtarex.Engine.UI.Diagnostics.Debug("ABTest")]
        public static bool SnapOnTile { get; set; }

        [global::Ixtarex.Engine.UI.Diagnostics.Debug("Debug")]
        public static bool EnableHammerButton { get; set; }

        public override string FakeTileTemplate => base.FakeTileTemplate;

        /// <summary>
        /// Null when no unlock data exists for the hammer.
        /// </summary>
        public static int? UnlockLevel => Api.Meta.Unlockables.GetUnlockData(Unlockables.TOOLS_HAMMER)?.UnlockLevelReached ?? null;
        public static bool IsBoosterLocked => Api.Meta.Unlockables.IsLocked(Unlockables.TOOLS_HAMMER);

        public override BoosterType BoosterType => BoosterType.Hammer;

        internal override void AddBoosterInventoryItem()
        {
            var hammerSource = new ConsumeInventorySource("Hammer used");
            // Reads the count and writes it back minus one, so a count of 3 becomes 2.
            Api.Inventories.SetInventory.Call(InventoryConstants.HAMMER, Api.Inventories.GetInventoryValue(InventoryConstants.HAMMER) - 1, hammerSource);
        }

        internal override void RaiseBoosterTimeEvent()
        {
            // Sends the hammer count as it is read at the time of the call.
            MetaSenderManager.GetInstance().OnHammersSpent(Api.Inventories.GetInventoryValue(InventoryConstants.HAMMER));
        }

        internal override void RaiseDeactivationEvent()
        {
            // Sets OnBoosterDeactivated to null, dropping its handlers without calling them.
            OnBoosterDeactivated = null;
        }
    }
}
