
namespace Game.DataTables.Quests
{
    /// <summary>
    /// Adds one Amount setting to the fields inherited from QuestData.
    /// </summary>
    public class UseSkillOnSingleLevelQuestData : QuestData
    {
        public int Amount { get; set; }
    }
}
