/*
 * Handles each tile of an activated cluster. For every tile it first sends an animator event named
 * column_row. A frozen tile then gets a magic cast, offset by its last row, that ends in
 * OnSkillOver. A tile whose snowflake countdown is below 1 instead gets a shrunken snowflake
 * effect and is activated at once. Other tiles are left unchanged. A "CreateGift" animator event
 * spawns the first FX template at the character's position and rotation.
 */
using Game.Scripts;
using Game.Scripts.TapLogic;
using Ixtarex.Engine;
using System.Collections.Generic;

namespace Game.Characters.Animators
{
    [Ixtarex.Engine.Component("Animations/CharacterAnimationController/Kristof", false)]
    public class KristofAnimationController : CharacterAnimationController
    {
        public Vector3 MagicOffsetTop { set; private get; }
        public Vector3 MagicOffsetBottom { set; private get; }

        public List<string> FXTemplates { set; private get; }

        public string SleighTemplate { set; private get; }

        private GameObject sleigh;

        protected override void OnSkillClusterActivated(Cluster cluster)
        {
            foreach (var tile in cluster.TilesInCluster)
            {
                // The name depends only on the cluster, so every tile sends the same event; for
                // example, column 3 and row 1 send "3_1" once per tile.
                Animator.SendEventValue(cluster.Column + "_" + cluster.Row, 0f);
                if (tile.State.FreezeCountdown > 0)
                {
                    JackSkellingtonUtils.CastMagicOnFrozenTile(
                        this.GameObject, "Kristof_Magic",
                        this.GameObject.WorldPosition + (tile.Rows[tile.Rows.Count - 1] == 0 ? this.MagicOffsetTop : this.MagicOffsetBottom),
                        tile.State.TileRoot.WorldRotation, cluster.Row, tile.Rows[tile.Rows.Count - 1], OnSkillOver);
                }
                else if (tile.State.SnowflakeCountdown < 1)
                {
                    GameObject snowflake = this.CreateFXAtWorldPosition("Kristof_Snowflake", tile.State.TileRoot.WorldPosition);
                    // Multiplies the template's own scale, so the effect shows at 7% of its
                    // template size.
                    snowflake.Spatial.WorldScale *= 0.07f;
                    tile.State.OnActivate();
                }
            }
        }

        protected override void Animator_EventHandlers(object sender, AnimatorEventArgs e)
        {
            // Base handling runs first, so events it handles also reach the switch below.
            base.Animator_EventHandlers(sender, e);
            switch (e.Name)
            {
                case "CreateGift":
                    // Throws ArgumentOutOfRangeException if FXTemplates has no entries.
                    this.CreateFX(FXTemplates[0]);
                    break;
            }
        }

        private void CreateFX(string fx)
        {
            GameObject FX = this.GameObject.Level.CreateAssetAtScene(fx, this.GameObject.Scene);
            FX.WorldPosition = this.GameObject.WorldPosition;
            FX.WorldRotation = this.GameObject.WorldRotation;
        }
    }
}
