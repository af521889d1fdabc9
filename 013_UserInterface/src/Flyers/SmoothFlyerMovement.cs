using Game.Flyer;
using Game.Scripts.Events;
using Ixtarex.Engine;
using Ixtarex.Engine.Input;

namespace UserInterface.Flyers
{
    /// <summary>
    /// An IFlyerMovement built from flyer parameters. FlyerTween advances it through Move on each
    /// tick.
    /// </summary>
    public class SmoothFlyerMovement : IFlyerMovement
    {
        private FlyerPosition startPosition;
        private FlyerPosition targetPosition;
        private float travelled;

        public SmoothFlyerMovement(EventManager.FlyerParameters flyerParams)
        {
            this.startPosition = flyerParams.StartPosition;
            this.targetPosition = flyerParams.TargetPosition;
        }

        /// <summary>
        /// Advances the flyer by the given distance along the line from start to target, eased in
        /// and out (smooth step); true once it has arrived.
        /// </summary>
        public bool Move(GameObject flyer, float distance)
        {
            Vector3 start = this.startPosition.WorldPosition;
            Vector3 target = this.targetPosition.WorldPosition;
            float length = Vector3.Distance(start, target);
            this.travelled += distance;
            if (this.travelled >= length)
            {
                flyer.WorldPosition = target;
                return true;
            }

            float ratio = this.travelled / length;
            flyer.WorldPosition = Vector3.Lerp(start, target, ratio * ratio * (3 - 2 * ratio));
            return false;
        }
    }
}
