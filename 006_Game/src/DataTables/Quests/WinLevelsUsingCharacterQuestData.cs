
/*
 * Quest data with an Amount. Validate reads each Amount through a cast to this type, so a quest of
 * another type throws InvalidCastException.
 */
namespace Game.DataTables.Quests
{
    public class WinLevelsUsingCharacterQuestData : QuestData
    {
        public int Amount { get; set; }

        public static void Validate(System.Collections.Generic.Dictionary<string, QuestData> quests, System.Collections.Generic.IReadOnlyDictionary<string, QuestData> allQuests) =>
            ValidateAmounts(quests, quest => ((WinLevelsUsingCharacterQuestData)quest).Amount);
    }
}
