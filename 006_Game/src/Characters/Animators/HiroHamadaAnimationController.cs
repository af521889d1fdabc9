/*
 * Turns the first tile of the target row into a robot ball. Equilateral clusters start this at
 * once, and Triangle clusters after SetPosition finishes. The tile is decorated and its row
 * removed from the cluster. After PopRobotTileDelay a ball is fetched, scaled, hidden and fitted
 * with a paused robot model, then moved into place. On arrival its hit points are zeroed and the
 * cluster destroyed. The scheduled step also plays a sound and stops any particle system on the
 * original tile.
 */
using System;
using Game.Characters.Animators.Decoration;
using Game.Scripts;
using Game.Scripts.TapLogic;
using Ixtarex.Aspects;
using Ixtarex.Engine;
using Ixtarex.Sequences;

namespace Game.Characters.Animators
{
    [Component("Animations/CharacterAnimationController/HiroHamada")]
    public class HiroHamadaAnimationController : DecorableCharacterAnimationController, IFastAccess
    {
        public string RobotTemplateName { set; private get; }

        public string TileHitVfxTemplateName { set; private get; }

        public Time PopRobotTileDelay { set; private get; }

        protected override void OnSkillClusterActivated_Base(Cluster cluster)
        {
            // Requires the target row to have at least one tile.
            Tile robotBall = cluster.Items[targetTileRow][0];

            switch (cluster.ClusterType)
            {
                case ClusterType.Equilateral:
                    SetRobotBallCollectionDelay(cluster, robotBall, PopRobotTileDelay);
                    break;
                case ClusterType.Triangle:
                    SetPosition(cluster, robotBall, () =>
                    {
                        SetRobotBallCollectionDelay(cluster, robotBall, PopRobotTileDelay);
                    });
                    break;
                default:
                    throw new InvalidOperationException();
            }
        }

        void SetRobotBallCollectionDelay(Cluster cluster, Tile robotBall, Time collectionDelay)
        {
            // Decorate Computer Tile with Computer Ball
            DecorateTile(robotBall, Balls.Instance.computerBall.ElementId);

            // The row is removed before the scheduled step, so the cluster no longer holds it when
            // it is destroyed later.
            cluster.Items.Remove(cluster.Items[targetTileRow]);
            // Runs once. The delay is the last argument.
            MessageCenter.Instance.Scheduler.ScheduleOnce(0, _ =>
            {
                Tile ball = Balls.Instance.GetFixnPlay();
                ball.UnselectTile();
                // The scale comes from the board's per-column ball scale at the ball's current
                // column.
                ball.GameObject.Transform.LocalScale = SCHread.Instance.BallsOnBoard.GetBallScale(ball.currentPosition.Column);
                BuildRobot(ball);
                SetPosition(cluster, ball, () =>
                {
                    ball.HitPoints = 0;
                    cluster.Destroy();
                });
                // The ball is unselected again after SetPosition is called. The block that follows
                // is only a scope.
                ball.UnselectTile();
                {
                    AudioManager.Instance.OnEvent("CrazyRagtime");

                    // Stops the original tile's particle system only when one is present.
                    if ((robotBall as Tile).RendererModule.GetComponent<ParticleSystem>() != null)
                        (robotBall as Tile).RendererModule.GetComponent<ParticleSystem>().Stop();
                }
            }, collectionDelay);
        }

        void BuildRobot(Tile ball)
        {
            ball.OnTileCountdownFinished += AddHitVfxToTile;

            ball.RendererModule.Renderer.enabled = false;
            // Hides the ball's own renderer and every child's MeshRenderer, so only the robot
            // added below shows.
            for (int i = 0; i < ball.GameObject.Transform.ChildCount; i++)
            {
                ball.GameObject.Transform.GetChild(i).GetComponent<MeshRenderer>().enabled = false;
            }

            // A second pass stops the particles on any child named "SpinningParticles".
            for (int i = 0; i < ball.GameObject.Transform.ChildCount; i++)
            {
                if (ball.GameObject.Transform.GetChild(i).GameObject.Name == "SpinningParticles")
                    ball.GameObject.Transform.GetChild(i).GetComponent<ParticleSystem>().Stop();
            }
            spinningWheelSpinner = Instantiate(RobotTemplateName);
            spinningWheelSpinner.Transform.SetParent(ball.GameObject.Transform, false);
            // Speed 0 holds the robot's animation still.
            spinningWheelSpinner.GetComponent<AnimationComponent>().Speed = 0;
        }

        void AddHitVfxToTile(Tile tile)
        {
        }

        void CreateTileHitVfx(GameObject vfxGameObject)
        {
        }
    }
}
