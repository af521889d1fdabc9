using System.Collections.Generic;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace Game.DataTables.Quests
{
    /// <summary>
    /// The template group a quest row names in its "Template" column: the quests of a group
    /// behave alike, and the template's columns fill in theirs. Groups are told apart by their id;
    /// a row that names none is in the group with no id and no columns.
    /// </summary>
    public class GroupTemplate
    {
        public string Id { get; set; }

        /// <summary>
        /// The template's columns other than its id, by column name.
        /// </summary>
        [JsonExtensionData]
        public IDictionary<string, JToken> Values { get; } = new Dictionary<string, JToken>();

        /// <summary>
        /// Sets each of the template's columns on the quest row's column of that name; a column the
        /// row's type lacks is left out.
        /// </summary>
        public void AssignValues(QuestData quest)
        {
            foreach (var value in Values)
            {
                var column = quest.GetType().GetProperty(value.Key);
                column?.SetValue(quest, value.Value.ToObject(column.PropertyType));
            }
        }

        public override bool Equals(object obj) => obj is GroupTemplate other && other.Id == Id;

        public override int GetHashCode() => Id?.GetHashCode() ?? 0;
    }
}
