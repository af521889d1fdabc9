/*
 * On cluster activation, raises the "Snow" animator event. A callback scheduled with Begin(2, ...)
 * then builds two effects. First, a snow puddle whose first child moves under the current screen's
 * first child; the puddle is placed at the character, turned by the last tile's position, and
 * started. Second, a snow projection above the character that runs 10.6 and is destroyed after 12.
 * The puddle part runs only when every reference it checks is non-null; the projection runs in
 * either case.
 */
using System.Linq;
using Game.Scripts.TapLogic;
using Ixtarex.Engine;

namespace Game.Characters.Animators
{
    [Ixtarex.Engine.Component("Animations/CharacterAnimationController/Olaf", false)]
    public class OlafAnimationController : CharacterAnimationController
    {
        protected override void OnSkillClusterActivated(Cluster cluster)
        {
            base.OnSkillClusterActivated(cluster);

            this.Animator.RaiseEvent("Snow");

            this.GameObject.Begin(2, (beh) =>
            {
                // Snow puddle
                GameObject bitmapPuddles = GameObject.Instantiate(Templates.UI.Olaf.Snow);
                bitmapPuddles.IsActive = true;
                // A diagnostic log. If Children is non-null but empty, indexing Children[0] here
                // throws before the guard below is reached.
                Log.Message(
                    "SkillDifficulty 2:" + (bitmapPuddles.BitmapComponent == null) + " " +
                        (bitmapPuddles.Children != null ? bitmapPuddles.Children.Count + " " + bitmapPuddles.Children[0].Name + " " + (bitmapPuddles.Children[0].BitmapComponent == null) : " null children") +
                        (bitmapPuddles.Spatial == null) + " " + (bitmapPuddles.Events == null) + " " +
                        (bitmapPuddles.ParticleSystem == null)
                );
                {
                    GameObject bitmapPuddle = bitmapPuddles.Children[0];
                    // Each printed value is True when that reference is null.
                    Log.Message(!(bitmapPuddle != null) + " " + !(bitmapPuddle.Spatial != null) + " " + !(this.GameObject.Level != null) +
                                !(this.GameObject.Level.CurrentScreen != null) + " " + !(this.GameObject.Spatial != null));
                    if (bitmapPuddle != null && bitmapPuddle.Spatial != null && this.GameObject.Level != null &&
                        this.GameObject.Level.CurrentScreen != null && this.GameObject.Spatial != null)
                    {
                        // Only the child is reparented. The scale, position and rotation set below
                        // go to the bitmapPuddles root.
                        bitmapPuddle.Parent = this.GameObject.Level.CurrentScreen.Children[0];
                        var scale = 1f;
                        bitmapPuddles.Spatial.WorldScale = new Vector3(scale, scale, scale);

                        bitmapPuddles.WorldPosition = this.GameObject.WorldPosition;

                        // Rotate puddle towards the last target
                        var tileController = cluster.TilesInCluster.Last().State as ITileController;
                        if (tileController != null)
                            bitmapPuddles.Spatial.WorldRotation = Ixtarex.Engine.Quaternion.LookRotation(
                                bitmapPuddles.WorldPosition - tileController.TileRoot.WorldPosition
                            );

                        bitmapPuddle.ParticleSystem.Start();
                    }
                }

                // Snow projection
                GameObject snow = GameObject.Instantiate(Templates.UI.Olaf.Particles);
                snow.IsActive = true;
                snow.WorldRotation = Ixtarex.Engine.Quaternion.Euler(-58, -20f, 0);
                // Placed 50 above the character on the z axis.
                snow.WorldPosition = this.GameObject.WorldPosition + new Vector3(0, 0, 50f);

                // Particles1 is searched for under the first child, not under the root.
                ParticleSystem ps = snow.Children[0].Find("Particles1").ParticleSystem;
                ps.Start(10.6);

                // Destroyed at 12, later than the 10.6 passed to the particle start.
                snow.Destroy(12);
            });
        }
    }
}
