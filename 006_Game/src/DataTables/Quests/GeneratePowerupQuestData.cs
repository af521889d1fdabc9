/*
 * A quest row with a target Amount and a PowerupTypes string. Validate hands the rows to
 * ValidateAmounts, which casts each one to this type and logs those whose Amount is below one.
 */
using Ixtarex.Engine.TableLoader;
using Newtonsoft.Json;

namespace Game.DataTables.Quests
{
    public class GeneratePowerupQuestData : QuestData
    {
        public int Amount { set; get; }

        public string PowerupTypes { set; get; }

        public static void Validate(System.Collections.Generic.Dictionary<string, QuestData> quests, System.Collections.Generic.IReadOnlyDictionary<string, QuestData> allQuests) =>
            ValidateAmounts(quests, quest => ((GeneratePowerupQuestData)quest).Amount);
    }
}
