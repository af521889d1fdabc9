using Ixtarex.Engine.TableLoader;
using Newtonsoft.Json;

namespace Game.DataTables.Quests
{
    public class CreatePowerupComboQuestData : QuestData
    {
        public int Amount { set; get; }

        /// <summary>
        /// Kept as one raw string; no splitting happens in this class.
        /// </summary>
        public string ComboTags { set; get; }
    }
}
