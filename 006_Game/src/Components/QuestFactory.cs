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
    }
}
