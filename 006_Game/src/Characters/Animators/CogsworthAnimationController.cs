/*
 * Plays Cogsworth's blast by cluster shape and drag direction, and puts the cannon particles on
 * the side opposite the drag. It then goes through the target row. Tiles with special interactions
 * get explosion VFX tied to an activation VFX whose stop calls OnSkillOver, but only when the row
 * can be destroyed. Cornflower tiles are finished at once. OnSkillOver steps to the next position
 * and repeats ClusterAction, or goes back. OnTileAdded runs ClusterAction for new tiles while
 * positions remain.
 */
using Ixtarex.Engine;
using Ixtarex.Aspects;
using Game.Scripts.TapLogic;
using Game.Labels;
using Game.Scripts;
using System;

namespace Game.Characters.Animators
{
    [Component("Animations/CharacterAnimationController/Cogsworth")]
    class CogsworthAnimationController : CharacterAnimationController, IFastAccess
    {
        protected override void OnSkillClusterActivated(Cluster cluster)
        {
            switch(cluster.ClusterType)
            {
                case ClusterType.Equilateral:
                    GameObject.GetComponent<AnimationComponent>().PlayOne("Blast");
                    break;
                case ClusterType.Triangle:
                    // A left drag plays the clockwise blast and a right drag the counter-clockwise
                    // one. Any other direction plays nothing here, and the switch below then
                    // throws.
                    if(DraggedDirection == DraggedDirection.Left)
                    {
                        GameObject.GetComponent<AnimationComponent>().PlayOne("ClockwiseBlast");
                    }
                    else if(DraggedDirection == DraggedDirection.Right)
                    {
                        GameObject.GetComponent<AnimationComponent>().PlayOne("CounterClockwiseBlast");
                    }
                    break;
                default:
                    throw new InvalidOperationException();
            }

            switch(DraggedDirection)
            {
                case DraggedDirection.Left:
                    cogCannonParticles.Position = new Vector3(1f, 0, 0);
                    break;
                case DraggedDirection.Right:
                    cogCannonParticles.Position = new Vector3(-1f, 0, 0);
                    break;
                default:
                    throw new InvalidOperationException();
            }

            // Becomes true if any tile in the row has HitPointsUsingClusterPower equal to 3. The
            // flag then applies to every tile in the row.
            bool can_destroy_tile = false;
            foreach (var tile in cluster.Items[targetTileRow])
            {
                if (tile.HitPointsUsingClusterPower==3)
                {
                    can_destroy_tile = true;
                }
            }

            foreach (var tile in cluster.Items[targetTileRow])
            {
                var colTile = tile;

                // A null SpecialInteractionTiles makes `?.Count` null, and null != 0 is true, so
                // such tiles enter this branch too when the row can be destroyed.
                if (colTile.SpecialInteractionTiles?.Count != 0 && can_destroy_tile)
                {
                    Action explosionCallback = null;
                    explosionCallback = () =>
                    {
                        colTile.ExplosionFinish(targetVfx?.GameObject);
                    };

                    // With no targetVfx, a new activation VFX is made for each qualifying tile,
                    // and its stop triggers OnSkillOver. continue skips the second Instantiate
                    // below.
                    if (targetVfx == null)
                    {
                        STarget.Instantiate(ActivationVfxTemplate).Get<VfxSpecialInteraction>().OnEventStop += () => OnSkillOver();
                        STarget.Instantiate(colTile.ExplosionVfxTemplate, explosionCallback);
                        continue;
                    }
                    // Each qualifying tile adds another OnSkillOver subscription to the same
                    // targetVfx, so one stop can call OnSkillOver once per tile.
                    targetVfx.Get<VfxSpecialInteraction>().OnEventStop += () => OnSkillOver();

                    STarget.Instantiate(colTile.ExplosionVfxTemplate, explosionCallback);
                }
                else if((colTile is Cornflower))
                {
                    colTile.ExplosionFinish(targetVfx?.GameObject);
                }
            }
        }

        void OnSkillOver()
        {
            // Takes the next position, then continues only if positions remain and a target tile
            // exists. Otherwise the character goes back.
            positions.Shift();
            if(positions.Count > 0 && targetTile != null)
                ClusterAction();
            else
                GoBack();
        }

        void OnTileAdded(Tile tile)
        {
            if (positions.Count > 0)
            {
                tile.debug.DebugName = "ChillerAdded";
                // A missing particle template becomes a debug assertion. Debug.Assert is compiled
                // out of release builds, so there the exception is just swallowed.
                try
                {
                    ClusterAction(tile);
                }
                catch (MissingParticleTemplateException exception)
                {
                    System.Diagnostics.Debug.Assert(false, exception.Message);
                }

            }
        }
    }
}
