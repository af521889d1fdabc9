/*
 * A quest row with a target Amount and a ComboTags string. Its static Validate casts every row in
 * quests to this type, so all of them must be this type, and logs each row whose Amount is zero or
 * less.
 */
using Ixtarex.Engine.TableLoader;
using Newtonsoft.Json;

namespace Game.DataTables.Quests
{
    public class CreatePowerupComboQuestData : QuestData
    {
        public int Amount { set; get; }

        public string ComboTags { set; get; }

        public static void Validate(System.Collections.Generic.Dictionary<string, QuestData> quests, System.Collections.Generic.IReadOnlyDictionary<string, QuestData> allQuests) =>
            ValidateAmounts(quests, quest => ((CreatePowerupComboQuestData)quest).Amount);
    }
}
