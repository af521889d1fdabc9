using Ixtarex.Engine.TableLoader;
using Newtonsoft.Json;
using System.Collections.Generic;

namespace Game.DataTables.Quests
{
    /// <summary>
    /// Base for quest rows; subclasses add their own goal columns such as Amount.
    /// </summary>
    public abstract class QuestData : GenericElement<string>
    {
        public string Id { set; get; }

        public string Reward { set; get; }

        public int RewardAmount { set; get; }

        public int TrackingID { set; get; }

        /// <summary>
        /// The row's template group (the group with no id when the row names none).
        /// </summary>
        public GroupTemplate Template { set; get; } = new GroupTemplate();

        /// <summary>
        /// Checks the row once its group's columns are in: it must name its reward when it gives
        /// an amount of it, and the amount can't be negative.
        /// </summary>
        public void Validate(GroupTemplate group)
        {
            if (RewardAmount < 0 || (RewardAmount > 0 && string.IsNullOrEmpty(Reward)))
                throw new System.ArgumentException("Quest " + Id + " of the template " + group.Id + " gives " + RewardAmount + " of the reward '" + Reward + "'");
        }

        /// <summary>
        /// Logs each row of the type whose amount to reach is not above zero (it would be fulfilled
        /// before anything counts).
        /// </summary>
        protected static void ValidateAmounts(Dictionary<string, QuestData> quests, System.Func<QuestData, int> amount)
        {
            foreach (var quest in quests)
                if (amount(quest.Value) <= 0)
                    Ixtarex.Logs.Log.Error("DataTables", "Quest " + quest.Key + " has no amount to reach");
        }
    }
}
