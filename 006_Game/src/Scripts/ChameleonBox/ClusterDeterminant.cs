/*
 * Classifies a Cluster as colour-specific or not for the chameleon box. There are two qualifying
 * routes. One is a user-provided cluster that is not a ball cluster. The other is a cluster
 * provided by a CharacterSkill while the current character's skill has the Color tile type. Every
 * property is recomputed on each read, including the scene lookup of the CharacterManager.
 */
using Game.Characters;
using Game.DataTables;
using Game.Scripts.CharacterSkills;
using Game.Scripts.TapLogic;
using Ixtarex.Engine;

namespace Game.Scripts.ChameleonBox
{
    public class ClusterDeterminant
    {
        private readonly Cluster cluster;

        public ClusterDeterminant(Cluster cluster)
        {
            this.cluster = cluster;
        }

        /// <summary>
        /// Example: a user-provided cluster whose Letter is null is not a ball cluster, so this is
        /// true without checking any skill.
        /// </summary>
        public bool IsInColorSpecificCluster => IsInColorSpecificUserProvidedCluster || IsInColorSpecificSkillProvidedCluster;

        private bool IsInColorSpecificUserProvidedCluster => IsInUserProvidedCluster && !IsInBallCluster;

        private bool IsInUserProvidedCluster => cluster.ProvidedByUser;

        private bool IsInBallCluster
        {
            get
            {
                // A cluster without a Letter never counts as a ball cluster.
                if (cluster.Letter == null)
                    return false;
                Color color = cluster.Letter.GetMajorityColor();
                // A ball cluster is one whose Letter's majority colour differs from Color(0, 0, 0,
                // 0).
                return color != new Color(0, 0, 0, 0);
            }
        }

        private bool IsInColorSpecificSkillProvidedCluster => IsInSkillProvidedCluster && IsPlayingColorClearSkill;

        private bool IsInSkillProvidedCluster => cluster.Provider is CharacterSkill;
        /// <summary>
        /// This checks the current character's CharacterSkill component, looked up separately from
        /// cluster.Provider, so the two need not be the same object.
        /// </summary>
        private bool IsPlayingColorClearSkill => CurrentCharacterSkill.HasTileType(TileType.Color);

        /// <summary>
        /// The current character must have a CharacterSkill component for the skill route to be
        /// evaluated.
        /// </summary>
        private CharacterSkill CurrentCharacterSkill => CharacterManager.CurrentCharacter.GetComponent<CharacterSkill>();

        private CharacterManager CharacterManager => Game.Components.Find.First<CharacterManager>();

        private World World => Entity.world;
    }
}
