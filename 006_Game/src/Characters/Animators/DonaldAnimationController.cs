/*
 * Plays Donald's attack by cluster shape and drag direction and keeps the cluster for later
 * animator events. The "BubblesAppears" event plays a sound and makes the tiles in one row of the
 * cluster tremble and shake. "ExplodeBubbles" plays a sound, runs ClusterAction, then OnStop.
 * Donald's particles go on the side opposite the drag.
 */
using Ixtarex.Engine;
using Ixtarex.Aspects;
using Game.Scripts.TapLogic;
using Game.Labels;
using System;

namespace Game.Characters.Animators
{
    [Component("Animations/CharacterAnimationController/Donald")]
    public class DonaldAnimationController : CharacterAnimationController, IFastAccess
    {
        /// <summary>
        /// Kept from the last activation so the animator event handlers can reach the tiles. Events
        /// that arrive before any activation would find it null.
        /// </summary>
        Cluster cluster;

        public string ShakeClipName { set; private get; }

        protected override void OnSkillClusterActivated(Cluster cluster)
        {
            this.cluster = cluster;

            switch (cluster.ClusterType)
            {
                case ClusterType.Equilateral:
                    GameObject.GetComponent<AnimationComponent>().PlayOne("Attack1");
                    break;
                case ClusterType.Triangle:
                    // A triangle dragged left plays Attack2 and one dragged right plays Attack3.
                    // Any other direction plays nothing, and the switch below throws.
                    switch(DraggedDirection)
                    {
                        case DraggedDirection.Left:
                            GameObject.GetComponent<AnimationComponent>().PlayOne("Attack2");
                            break;
                        case DraggedDirection.Right:
                            GameObject.GetComponent<AnimationComponent>().PlayOne("Attack3");
                            break;
                    }
                    break;
                default:
                    throw new InvalidOperationException();
            }

            switch (DraggedDirection)
            {
                case DraggedDirection.Left:
                    donaldParticles.Position = new Vector3(1f, 0, 0);
                    break;
                case DraggedDirection.Right:
                    donaldParticles.Position = new Vector3(-1f, 0, 0);
                    break;
                default:
                    throw new InvalidOperationException();
            }
        }

        protected override void Animator_EventHandlers(object sender, AnimatorEventArgs e)
        {
            switch(e.Name)
            {
                case "BubblesAppears":
                    AudioManager.Instance.OnEvent("DonaldAwakenBubbles");
                    // Convert.ToInt32 of the bool picks the row: a left drag uses Items[1], and
                    // anything else uses Items[0].
                    foreach (var tile in cluster.Items[Convert.ToInt32(DraggedDirection == DraggedDirection.Left)])
                    {
                        tile.IsTrembling = true;
                    }
                    TrembleBalls();
                    break;
                case "ExplodeBubbles":
                    AudioManager.Instance.OnEvent("DonaldExplodeBubbles");
                    ClusterAction();
                    // ClusterAction runs before OnStop, so the bubbles burst before stop handlers
                    // run.
                    OnStop();
                    break;
            }
        }

        void TrembleBalls()
        {
            // Uses the same row rule as the trembling flag and gives each tile the shake clip,
            // with false passed as the second argument.
            foreach (var tile in cluster.Items[Convert.ToInt32(DraggedDirection == DraggedDirection.Left)])
            {
                tile.RendererModule.SetClipName(ShakeClipName, false);
            }
        }
    }
}
