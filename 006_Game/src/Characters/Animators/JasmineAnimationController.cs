/*
 * Throws one bomb per tile of an activated cluster. Each bomb starts at the character and flies
 * along a three-point path through a control point to the tile, while its rotation's z component
 * is tweened. After a delay derived from its particle system, the bomb is destroyed and its tile
 * is activated.
 */
using Ixtarex.Engine;
using Game.Scripts;
using Game.Scripts.TapLogic;
using Params = Game.Helpers.TweenParams;

namespace Game.Characters.Animators
{
    [Ixtarex.Engine.Component("Animations/CharacterAnimationController/Jasmine", false)]
    class JasmineAnimationController : CharacterAnimationController
    {
        protected override void OnSkillClusterActivated(Cluster cluster)
        {
            base.OnSkillClusterActivated(cluster);

            foreach (Tile tile in cluster.TilesInCluster)
            {
                GameObject bomb = this.GameObject.Parent.Level.CreateUI("JaponeseBomb", this.GameObject.Scene);
                Vector3 source = this.GameObject.WorldPosition;
                Vector3 dest = tile.State.TileRoot.WorldPosition;

                bomb.WorldPosition = source;
                Vector3 control = GetControlPoint(source, dest);

                // The movement and the rotation share this one Tween setting, so both use the 0.5
                // delay and the same duration scale.
                Tween tween = new Tween();
                tween.delay = 0.5f;
                tween.durationScaleFactor = 2;

                bomb.Tween(new Binding<Vector3>(
                    () => bomb.WorldPosition,
                    _dest => bomb.WorldPosition = _dest,
                    Params.Point3
                        .Point(source)
                        .Point(control)
                        .Point(dest)), tween);

                bomb.Begin(new Binding<float>(
                    () => bomb.WorldRotation.z,
                    _dest => bomb.WorldRotation = new Quaternion(0f, 0f, _dest, 1f),
                    Params.Linear
                        .Value(bomb.WorldRotation.Z)
                        .Value(bomb.WorldRotation.Z + 1.5f)), tween);

                ParticleSystem ps = bomb.Find("Character").ParticleSystem;
                ps.Start();
                // The delay is (startDelay.id + 1) * 22; for example, an id of 2 gives 66.
                int delay = ps.Main.startDelay.id + 1;
                delay *= 22;
                // Each loop iteration gets its own tile variable, so every callback activates its
                // own tile and then has the grid manager handle affected tiles with 0.
                bomb.Delayer.Set(delay, () =>
                 {
                     bomb.Destroy();
                     tile.State.OnActivate();
                     tile.State.GridManager.HandleAffectedTiles(0);
                 });
            }
        }
    }
}
