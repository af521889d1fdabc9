using System.Linq;
using Ixtarex.Aspects;
using Game.Scripts.TapLogic;

namespace Game.CharacterSkills
{
    public abstract class CharacterSkillBase : ClusterProviderBase, IFastAccess
    {
        /// <summary>
        /// Each skill defines its own condition for activation.
        /// </summary>
        public abstract bool CanActivate();

        public override ClusterProviderType ProviderType => ClusterProviderType.PreCluster & ClusterProviderType.OnTapCluster;

        public abstract void ActivateSkill(Cluster cluster);

        /// <summary>
        /// The cluster the skill's visual effects play on.
        /// </summary>
        public Cluster ClusterForVFX { get; set; }

        /// <summary>
        /// True while the skill's character is out of the map.
        /// </summary>
        public bool IsOUTOFMAP { get; set; }

        /// <summary>
        /// Uses the skill on the level, when it can be activated, on the level's first possible cluster.
        /// </summary>
        public void TestSkill(Game.Scripts.Level level)
        {
            if (CanActivate()) ActivateSkill(level.PossibleClusters.FirstOrDefault());
        }
    }
}
