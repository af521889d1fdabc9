/*
 * Runs the Dash skill. It slides the character to a point 2.5 columns before the target column on
 * the side it was dragged from, places the dash particles opposite the drag, and starts them.
 * ClusterAction runs when the slide tween ends, and again, followed by OnStop, when the particles
 * stop. OnSkillOver and OnTileAdded step through the position queue as the other characters do.
 */
using Game.Characters.Animators.Decoration;
using Game.Scripts;
using Game.Scripts.TapLogic;
using Ixtarex.Aspects;
using Ixtarex.Engine;
using Ixtarex.Sequences;
using System;

namespace Game.Characters.Animators
{
    [Component("Animations/CharacterAnimationController/Dash")]
    public class DashAnimationController : CharacterAnimationController, IFastAccess
    {
        protected override void OnSkillClusterActivated(Cluster cluster)
        {
            // Cleared before each activation so the column choice starts fresh.
            setColumToGo = false;
            SetTargets(cluster);

            // Both cluster types slide the same way. Any other type throws before the particles
            // are set up.
            switch (cluster.ClusterType)
            {
                case ClusterType.Equilateral:
                    MoveTo();
                    break;
                case ClusterType.Triangle:
                    MoveTo();
                    break;
                default:
                    throw new InvalidOperationException();
            }

            switch (DraggedDirection)
            {
                case DraggedDirection.Left:
                    // Particles sit 1.5 units on the side opposite the drag.
                    dashParticles.Position = new Vector3(1.5f, 0, 0);
                    break;
                case DraggedDirection.Right:
                    dashParticles.Position = new Vector3(-1.5f, 0, 0);
                    break;
                default:
                    throw new InvalidOperationException();
            }

            // The handler is subscribed once, so reusing the same particles runs
            // ClusterAction and OnStop once per stop.
            dashParticles.OnEventStop -= OnDashParticlesStop;
            dashParticles.OnEventStop += OnDashParticlesStop;

            dashParticles.Start();
        }


        void OnDashParticlesStop()
        {
            // ClusterAction comes before OnStop, so the cluster is resolved before stop handlers
            // run.
            ClusterAction();
            OnStop();
        }

        void OnSkillOver()
        {
            positions.Shift();
            if (positions.Count > 0 && targetTile != null)
                ClusterAction();
            else
                GoBack();
        }

        void OnTileAdded(Tile tile)
        {
            if (positions.Count > 0)
            {
                tile.debug.DebugName = "ChillerAdded";
                ClusterAction(tile);
            }
        }

        void MoveTo()
        {
            currentColumn = targetColumn;
            // Target column 4 with a right drag gives x = 1.5, and with a left drag x = 6.5. The
            // tween below uses the same point.
            destinationPosition = new Vector3(targetColumn + (DraggedDirection == DraggedDirection.Right ? -2.5f : 2.5f), 0, 0);

            // A linear 0.75 tween from the current transform. When it ends, ClusterAction runs.
            Tween tween = new Tween(GameObject.Transform, 0, new Vector3(targetColumn + (DraggedDirection == DraggedDirection.Right ? -2.5f : 2.5f), 0, 0), 0.75f);
            tween.easeType = Tween.BaseFunction.LINEAR;

            tween.play();

            tween.onStop += delegate
            {
                ClusterAction();
            };
        }

        void SetTargets(Cluster cluster)
        {
            // Dash always uses dashTargetPositions, whatever the cluster.
            positions.Indexer = dashTargetPositions;
        }

        protected override void Animator_EventHandlers(object sender, AnimatorEventArgs e)
        {
            switch (e.Name)
            {
                // Only "RearEnergy" is handled. It starts the reverse dash particles, and other
                // event names are ignored.
                case "RearEnergy":
                    reverseDashParticles.Start();
                    break;
            }
        }
    }
}
