using System.Reflection.Emit;
using System.Runtime.CompilerServices;
using Ixtarex.Aspects;
using Ixtarex.Engine;
using Game.Scripts.Quests;

namespace Game.Components
{
    public class QuestFactory
    {
        /// <summary>
        /// Namespace and type-name suffixes used for quest and quest data types.
        /// </summary>
        private const string questNamespace = "Game.Scripts.Quests";
        private const string questDataSuffix = "QuestData";
        private const string questSuffix = "Quest";

        /// <summary>
        /// Readonly, so the root set in the constructor is fixed for the factory's lifetime.
        /// </summary>
        private readonly GameObject root;
        [MethodImpl(MethodImplOptions.NoInlining)] public QuestFactory(GameObject root)
        {
            this.root = root;
        }

        /// <summary>
        /// The quest of the row for the character, added to the factory's root (so it starts with
        /// it); null when no quest class is named after the row's type.
        /// </summary>
        public Quest Create(Game.DataTables.Quests.QuestData data, string characterId)
        {
            Quest quest = New(data, characterId);
            if (quest != null)
                root.AddComponent(quest);
            return quest;
        }

        /// <summary>
        /// A quest of the row for the character, on no object yet. Its class is the row type's
        /// name with the quest suffix in place of the data suffix, in the quests' namespace (a
        /// WinLevelsUsingCharacterQuestData row makes a WinLevelsUsingCharacterQuest); null when
        /// no class has that name.
        /// </summary>
        public static Quest New(Game.DataTables.Quests.QuestData data, string characterId)
        {
            string name = data.GetType().Name;
            System.Type type = typeof(Quest).Assembly.GetType(questNamespace + "." + name.Substring(0, name.Length - questDataSuffix.Length) + questSuffix);
            if (type == null)
                return null;
            var quest = (Quest)System.Activator.CreateInstance(type, characterId, data.Id);
            quest.QuestData = data;
            return quest;
        }
    }
}
