/*
 * Starts a bubble effect on each tile of an activated cluster. After (startDelay.id + 1) * 22 on
 * that effect's delayer, it activates the tile and has the grid manager handle affected tiles with
 * 0. This code does not destroy the bubble object.
 */
using Game.Scripts;
using Game.Scripts.TapLogic;
using Ixtarex.Engine;

namespace Game.Characters.Animators
{
    [Ixtarex.Engine.Component("Animations/CharacterAnimationController/Minnie", false)]
    class MinnieAnimationController : CharacterAnimationController
    {
        public string PopVfxTemplateName { set; private get; }

        protected override void OnSkillClusterActivated(Cluster cluster)
        {
            base.OnSkillClusterActivated(cluster);

            foreach (Tile tile in cluster.TilesInCluster)
            {
                // bubbles
                GameObject bubbles = this.GameObject.Parent.Level.CreateUI(PopVfxTemplateName, this.GameObject.Scene);
                Vector3 dest = tile.State.TileRoot.WorldPosition;

                bubbles.WorldPosition = dest;

                ParticleSystem ps = bubbles.ParticleSystem;
                ps.Start();
                // For example, an id of 0 gives a delay of 22.
                int delay = ps.Main.startDelay.id + 1;
                delay *= 22;
                bubbles.Delayer.Set(delay, () =>
                {
                    tile.State.OnActivate();
                    tile.State.GridManager.HandleAffectedTiles(0);
                });
            }
        }
    }
}
