/*
 * An explosive booster for the row clearer: it reports its type and reads its lock and unlock
 * level from the meta unlockables. On use it writes the row clearer inventory back one lower,
 * tagged with a consume source, and reports the remaining count.
 */
using Game.Inventories;
using Game.Localization;
using Game.Utils;
using Ixtarex;
using Ixtarex.Engine.UI.Diagnostics;

namespace Game.Boosters
{
    public class RowClearerBooster : ExplosiveBoosterComponent
    {
        private const string RowClearerBoosterTutorialLevelName = "RowClearerTuto";
        
        [global::Ixtarex.Engine.UI.Diagnostics.Debug("Debug")]
        public static bool EnableRowClearerButton { get; set; }

        public override string FakeTileTemplate => base.FakeTileTemplate;

        /// <summary>
        /// Null when no unlock data exists for the row clearer.
        /// </summary>
        public static int? UnlockLevel => Api.Meta.Unlockables.GetUnlockData(Unlockables.TOOLS_ROW_CLEARER)?.UnlockLevelReached ?? null;
        public static bool IsBoosterLocked => Api.Meta.Unlockables.IsLocked(Unlockables.TOOLS_ROW_CLEARER);

        public override BoosterType BoosterType => BoosterType.RowClearer;

        internal override void AddBoosterInventoryItem()
        {
            var rowClearerSource = new ConsumeInventorySource("Row clearer used");
            // Reads the current count and sets it to one less, so a count of 5 becomes 4.
            Api.Inventories.SetInventory.Call(InventoryConstants.ROW_CLEARER, Api.Inventories.GetInventoryValue(InventoryConstants.ROW_CLEARER) - 1, rowClearerSource);
        }

        internal override void RaiseBoosterTimeEvent()
        {
            // Sends the row clearer count as it is read at the time of the call.
            MetaSenderManager.GetInstance().OnRowClearerSpent(Api.Inventories.GetInventoryValue(InventoryConstants.ROW_CLEARER));
        }

        internal override void RaiseDeactivationEvent()
        {
            // Sets OnBoosterDeactivated to null, dropping its handlers without calling them.
            OnBoosterDeactivated = null;
        }
    }
}
