/*
 * Turns each activated cluster into a queue of tile positions and feeds them to the locations
 * manager's NextTargetPosition one at a time. After each one, UnitDestinationAttribute is asked to
 * recompute the destination. The first position is sent on activation, and each later one when
 * TriggerEventName arrives. When the queue empties and a skill is attached, the skill's
 * LoopCounter is raised and OnSkillUnitLoopCompleted is called with that skill.
 */
using System;
using Game.Characters.Utils;
using Game.Scripts;
using Game.Scripts.TapLogic;
using Ixtarex.Engine;

namespace Game.Characters.Animators.Decoration
{
    [Ixtarex.Engine.Component
    (
        "Animations/CharacterAnimationControllerDecorators/TargetDestinationUpdaterByEachTile"
    )]
    public class TargetDestinationUpdaterByEachTile : Decorator
    {
        #region Variables

        public string TriggerEventName { private get; set; }

        private readonly PositionQueue positions = new PositionQueue();

        #endregion

        #region Mono Methods

        public override void OnSkillClusterActivated(Cluster cluster)
        {
            base.OnSkillClusterActivated(cluster);

            // A new cluster replaces the positions left from the previous one.
            positions.Clear();

            foreach (Tile tile in cluster.TilesInCluster)
            {
                positions.Enqueue(new Position(tile));
            }

            // With no skill attached, this counts as one loop remaining, so the queue is marked as
            // looping.
            int remainingNumberOfLoops = UnitSkillToUpdateTargetDestination != null
                ? UnitSkillToUpdateTargetDestination.NumberOfLoopsLeft
                : 1;

            // The flag is true when at least one loop remains. It is set before the first dequeue,
            // so the first target already follows it.
            positions.IsLooping = remainingNumberOfLoops > 0;

            SetNextTarget();
        }

        public override void Animator_EventHandlers(object sender, AnimatorEventArgs eventArgs)
        {
            base.Animator_EventHandlers(sender, eventArgs);

            if (eventArgs.Name.Equals(TriggerEventName))
            {
                SetNextTarget();
            }
        }

        #endregion

        #region Private Methods

        private void SetNextTarget()
        {
            // An empty cluster, or a queue that has run out, sends no target and leaves the loop
            // count alone.
            if (positions.Count > 0)
            {
                UpdateTargetDestination();
                UpdateLoopCount();
            }
        }

        private void UpdateTargetDestination()
        {
            GameObjectLocationsManager gameObjectLocationsManager = GameObject.FindComponent<GameObjectLocationsManager>();
            gameObjectLocationsManager.NextTargetPosition = positions.Dequeue();

            UnitDestinationAttribute destination = GameObject.GetComponent<UnitDestinationAttribute>();
            destination.UpdateDestination();
        }

        private void UpdateLoopCount()
        {
            if (UnitSkillToUpdateTargetDestination != null)
            {
                // Count is read after the dequeue, so this fires just as the last queued position
                // has been handed out.
                if (positions.Count == 0)
                {
                    // The counter goes up by one, and a result below zero is raised to zero. For
                    // example, a counter of 2 becomes 3, and a counter of -5 becomes 0.
                    UnitSkillToUpdateTargetDestination.LoopCounter = Math.Max(UnitSkillToUpdateTargetDestination.LoopCounter + 1, 0);
                    // The notification is sent after the counter has been updated, so receivers
                    // see the new value.
                    target.Call("OnSkillUnitLoopCompleted", UnitSkillToUpdateTargetDestination);
                }
            }
        }

        #endregion
    }
}
