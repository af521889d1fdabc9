/*
 * Implements IPiggyBankDataProvider with properties that outside code can set but not read. The
 * multiplier is a plain float, while the three integer settings are kept in Pint-typed private
 * properties.
 */
using Game.Components;
using Manhattan;
using Ixtarex.Engine;
using Game.Online;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using Game.SaveData;

namespace Game.DataTables.PiggyBank
{
    public class PiggyBankDataProvider : IPiggyBankDataProvider
    {
        public float LevelGoldRewardMultiplier { set; private get; }
        /// <summary>
        /// Goes through Private_PiggyBankUnlockLevel, so the value is converted to a Pint when set
        /// and back to int when read; the two thresholds below work the same way.
        /// </summary>
        public int PiggyBankUnlockLevel { set { Private_PiggyBankUnlockLevel = value; } private get { return Private_PiggyBankUnlockLevel; } }
        public int MinimumPurchaseThreshold { set { Private_MinimumPurchaseThreshold = value; } private get { return Private_MinimumPurchaseThreshold; } }
        public int MaximumPurchaseThreshold { set { Private_MaximumPurchaseThreshold = value; } private get { return Private_MaximumPurchaseThreshold; } }

        private Pint Private_PiggyBankUnlockLevel { set; get; }
        private Pint Private_MinimumPurchaseThreshold { set; get; }
        private Pint Private_MaximumPurchaseThreshold { set; get; }
    }
}
