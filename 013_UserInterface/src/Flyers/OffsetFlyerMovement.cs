using Game.Flyer;
using Game.Scripts.Events;
using Ixtarex.Engine;
using Ixtarex.Engine.Input;
using Ixtarex.Engine.UI;
using Ixtarex.Engine.UI.Flash;

namespace UserInterface.Flyers
{
    /// <summary>
    /// Wraps another IFlyerMovement passed to the constructor. It also holds an offset curve and a
    /// scale for it.
    /// </summary>
    public class OffsetFlyerMovement : IFlyerMovement
    {
        private IFlyerMovement flyerMovement;
        private Curve offsetCurve;
        private float offsetCurveScale;

        public OffsetFlyerMovement(EventManager.FlyerParameters flyerParams, IFlyerMovement flyerMovement)
        {
            this.flyerMovement = flyerMovement;
        }

        /// <summary>
        /// Moves the flyer through the wrapped movement; true once that one has arrived.
        /// </summary>
        public bool Move(GameObject flyer, float distance)
        {
            return this.flyerMovement.Move(flyer, distance);
        }
    }
}
