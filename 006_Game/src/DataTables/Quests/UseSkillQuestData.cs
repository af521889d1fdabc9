
namespace Game.DataTables.Quests
{
    /// <summary>
    /// Adds one Amount setting to the fields inherited from QuestData.
    /// </summary>
    public class UseSkillQuestData : QuestData
    {
        public int Amount { get; set; }
    }
}
