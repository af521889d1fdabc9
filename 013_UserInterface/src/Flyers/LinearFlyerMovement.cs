/*
 * Moves a flyer object in a straight line toward the target position taken from the flyer
 * parameters. It advances a given distance per call and lands exactly on the target once it is
 * within reach.
 */
using Game.Flyer;
using Game.Scripts.Events;
using Ixtarex.Engine;
using Ixtarex.Engine.Input;

namespace UserInterface.Flyers
{
    public class LinearFlyerMovement : IFlyerMovement
    {
        private FlyerPosition startPosition;
        private FlyerPosition targetPosition;

        public LinearFlyerMovement(EventManager.FlyerParameters flyerParams)
        {
            this.startPosition = flyerParams.StartPosition;
            this.targetPosition = flyerParams.TargetPosition;
        }

        /// <summary>
        /// Moves the flyer straight toward the target by the given distance; true once it stands on
        /// the target.
        /// </summary>
        public bool Move(GameObject flyer, float distance)
        {
            Vector3 toTarget = this.targetPosition.WorldPosition - flyer.WorldPosition;
            float length = toTarget.Length;
            // Landing when the remaining length is at most the step avoids overshoot: with 5 left
            // and a step of 8, the flyer lands on the target. A zero length also ends here, before
            // any division.
            if (length <= distance)
            {
                flyer.WorldPosition = this.targetPosition.WorldPosition;
                return true;
            }

            // Scales the offset to a step of exactly distance units: from 100 away with a step of
            // 10, the flyer moves a tenth of the way.
            flyer.WorldPosition += toTarget * (distance / length);
            return false;
        }
    }
}
