using Game.Scripts.TapLogic;
using Ixtarex.Engine;

namespace Game.Characters.Animators.Decoration
{
    /// <summary>
    /// Holds where a character's skill aims, as its decorators publish it for target selection.
    /// </summary>
    public class GameObjectLocationsManager : Component
    {
        /// <summary>
        /// The whole cluster the skill was last activated on.
        /// </summary>
        public Cluster TargetSkillCluster { get; set; }

        /// <summary>
        /// A filtered copy of the activated cluster; null when no filter applies.
        /// </summary>
        public Cluster ClonedCluster { get; set; }
    }
}
