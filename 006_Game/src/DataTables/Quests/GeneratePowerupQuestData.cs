using Ixtarex.Engine.TableLoader;
using Newtonsoft.Json;

namespace Game.DataTables.Quests
{
    public class GeneratePowerupQuestData : QuestData
    {
        public int Amount { set; get; }

        /// <summary>
        /// PowerupTypes stays a single unparsed string rather than a list.
        /// </summary>
        public string PowerupTypes { set; get; }
    }
}
