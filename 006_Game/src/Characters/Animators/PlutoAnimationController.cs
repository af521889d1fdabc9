/*
 * Handles tap-cast clusters only, after the base handling. It sends an animator event named
 * column_row and spawns a chain of magnetizer objects for each tile. Each object starts behind a
 * per-tile target along up, the direction from the last tile toward the origin. It tweens to that
 * target over 1, turns after a staggered wait, calls Dance on its own delayer, and activates its
 * tile after distance * 1.8. The two branches differ only in which parity of i gets the extra 153
 * offset.
 */
using System.Linq;
using Ixtarex.Engine;
using Params = Game.Helpers.TweenParams;

namespace Game.Characters.Animators
{
    [Ixtarex.Engine.Component("Animations/CharacterAnimationController/Pluto", false)]
    public class PlutoAnimationController : CharacterAnimationController
    {
        public Vector3 MagicOffsetLeft { set; private get; }
        public Vector3 MagicOffsetRight { set; private get; }

        protected override void OnSkillClusterActivated(Game.Scripts.TapLogic.Cluster cluster)
        {
            base.OnSkillClusterActivated(cluster);
            // Base handling runs before this check, so non-tap clusters still get it and skip only
            // the rest.
            if (cluster.IsCastFromTap == false)
                return;

            Log.Info("zByIndex_SkillClusterActivated is triggered, index " + cluster.Column + "_" + cluster.Row);
            TriggerAnimationEvent(cluster.Column + "_" + cluster.Row);

            var target = cluster.TilesInCluster.Last().State.TileRoot.WorldPosition;
            // Points from the last tile's root toward the world origin; after normalizing, only
            // its direction is used.
            var up = (new Vector3(0, 0, 0) - target).normalized;
            foreach (var tile in cluster.TilesInCluster)
            {
                // The target moves along z by distance * up.z * 150; for example, distance 2 and
                // up.z of 0.5 add 150.
                var targetPlanetWP = target + new Vector3(0, 0, tile.StateAwareDistanceToEpicenter * (up.z * 150));
                Log.Info("target ii: " + targetPlanetWP + " targetIndex: " + cluster.Row + "dist: " + tile.StateAwareDistanceToEpicenter);
                // Tiles in row 0 or row 3 take this branch; all other rows take the one below.
                if (tile.Rows[0] == 0 || tile.Rows[0] == 3)
                {
                    // A tile at distance d spawns d + 1 objects.
                    for (int i = 1; i <= (tile.StateAwareDistanceToEpicenter + 1); i++)
                    {
                        GameObject obj = this.GameObject.Instantiate(GameObject.Magnetizer);
                        // i / 2 is integer division. Worked: i = 1 starts on the target, i = 2
                        // starts at -up * 303, and i = 3 starts at -up * 150.
                        obj.WorldPosition = targetPlanetWP - up * 153 * (1 - i % 2) - up * (i / 2) * 150;
                        obj.Enabled = true;
                        obj.Tween(new Binding<Vector3>(() => obj.WorldPosition, value => obj.WorldPosition = value,
                            () => Params.Point3.Point(obj.WorldPosition).Point(targetPlanetWP).Time(1)));
                        // Even i turns to 35 and odd i to 42.5.
                        float angle = (i % 2 == 0) ? 35f : 42.5f;
                        // Each turn waits 0.5 * i and lasts 0.5, so the objects turn one after
                        // another.
                        obj.Begin<WaitTime>(0.5f * i, 1, 1, null, (time) =>
                        {
                            obj.Begin(new Binding<Quaternion>(
                                () => obj.LocalRotation,
                                dest => obj.LocalRotation = dest,
                                Params.Linear
                                    .Quaternion(obj.LocalRotation)
                                    .Quaternion(Quaternion.VectorToVector(up, new Vector3(-angle, 0, 0)))), 0.5f);
                        }, null);
                        // The Dance delay grows by 1.8 * 70 for each step of i.
                        obj.Delayer.Set(1.8f * i * 70, Dance);
                        // The activation time depends only on the tile's distance, not on i, so
                        // all objects of one tile schedule it for the same moment.
                        obj.Begin(0.0f + (tile.StateAwareDistanceToEpicenter) * 1.8f, 1, 1, null, (time) => tile.State.OnActivate(), null);
                    }
                }
                else
                {
                    for (int i = 1; i <= (tile.StateAwareDistanceToEpicenter + 1); i++)
                    {
                        GameObject obj = this.GameObject.Instantiate(GameObject.Magnetizer);
                        // The parity is reversed here: i = 1 starts at -up * 153, i = 2 at -up *
                        // 150, and i = 3 at -up * 303.
                        obj.WorldPosition = targetPlanetWP - up * 153 * (i % 2) - up * (i / 2) * 150;
                        obj.Enabled = true;
                        obj.Tween(new Binding<Vector3>(() => obj.WorldPosition, value => obj.WorldPosition = value,
                             () => Params.Point3.Point(obj.WorldPosition).Point(targetPlanetWP).Time(1)));
                        float angle = (i % 2 == 0) ? 35f : 42.5f;
                        obj.Begin<WaitTime>(0.5f * i, 1, 1, null, (time) =>
                        {
                            obj.Begin(new Binding<Quaternion>(
                                () => obj.LocalRotation,
                                dest => obj.LocalRotation = dest,
                                Params.Linear
                                    .Quaternion(obj.LocalRotation)
                                    .Quaternion(Quaternion.VectorToVector(up, new Vector3(-angle, 0, 0)))), 0.5f);
                        }, null);
                        obj.Delayer.Set(1.8f * i * 70, Dance);
                        obj.Begin(0.0f + (tile.StateAwareDistanceToEpicenter) * 1.8f, 1, 1, null, (time) => tile.State.OnActivate(), null);
                    }

                }
            }
        }
    }
}
