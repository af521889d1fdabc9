/*
 * On cluster activation, schedules through Begin(2, ...) a second pass with a copy of the cluster
 * and shows a star on every tile. Frozen tiles get the Mickey MagicAnchor template, with Top and
 * Bottom shifted by the offsets, and a "MrsPotts_Miracle" cast that activates the tile when it
 * completes. A parameterless method creates the "MrsPotts_Impact" UI at the character, shifted by
 * ImpactFXPositionOffset.
 */
using Game.Characters.Animators.Decoration;
using Game.Scripts;
using Game.Scripts.TapLogic;
using Ixtarex.Engine;
using Ixtarex.Util;

namespace Game.Characters.Animators
{
    [Ixtarex.Engine.Component("Animations/CharacterAnimationController/MrsPotts", false)]
    public class MrsPottsAnimationController : DecorableCharacterAnimationController
    {
        public Vector3 MagicOffsetTop { set; private get; }
        public Vector3 MagicOffsetBottom { set; private get; }

        public Vector3 ImpactFXPositionOffset { set; private get; }

        protected override void OnSkillClusterActivated_Base(Cluster cluster)
        {
            GameObject.Begin(2, beh =>
            {
                // The copy keeps direction, epicenter, counter and score and passes false as the
                // last argument.
                Cluster cl = new Cluster(cluster.CardinalRow, cluster.CardinalColumn, cluster.Epicenter, cluster.Counter, cluster.Score, false);
                OnSkillClusterActivated(cl);
            }, null, null);
            Log.Info("Here!!!!!!!!!!!!!!!!!!!!Activated");

            cluster.TilesInCluster.ForEach(tile =>
            {
                DisplayStarOnTile(tile, this.GameObject, tile.State.TileRoot.WorldPosition);
                if (tile.State.FreezeCountdown > 0)
                {
                    // This reuses the Mickey anchor template, but the cast below uses its own
                    // effect name.
                    GameObject magicAnchor = this.GameObject.Level.CreateUI(Templates.UI.Mickey.MagicAnchor, this.GameObject);
                    magicAnchor.WorldPosition = tile.State.TileRoot.WorldPosition;
                    magicAnchor.Find("Bottom").WorldPosition = magicAnchor.Find("Bottom").WorldPosition + this.MagicOffsetBottom;
                    magicAnchor.Find("Top").WorldPosition = magicAnchor.Find("Top").WorldPosition + this.MagicOffsetTop;

                    JackSkellingtonUtils.CastMagicOnFrozenTile(
                        this.GameObject, "MrsPotts_Miracle",
                        this.GameObject.WorldPosition + (tile.Rows[tile.Rows.Count - 1] == 0 ? this.MagicOffsetTop : this.MagicOffsetBottom),
                        tile.State.TileRoot.WorldRotation, cluster.Row, tile.Rows[tile.Rows.Count - 1], tile.State.OnActivate);
                }
            });
        }

        /// <summary>
        /// This method takes no arguments, so it is separate from the overridable handler that
        /// takes a sender and event arguments.
        /// </summary>
        private void Animator_EventHandlers()
        {
            // The offset is added in world space and not rotated with the character.
            var position = this.GameObject.WorldPosition + ImpactFXPositionOffset;
            this.GameObject.Parent.Level.CreateUI("MrsPotts_Impact", this.GameObject, position, this.GameObject.WorldRotation);
        }
    }
}
