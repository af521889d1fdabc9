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
    }
}
