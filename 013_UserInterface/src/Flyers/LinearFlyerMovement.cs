using Game.Flyer;
using Game.Scripts.Events;
using Ixtarex.Engine;
using Ixtarex.Engine.Input;

namespace UserInterface.Flyers
{
    /// <summary>
    /// An IFlyerMovement built from flyer parameters. FlyerTween steps it by calling Move on each
    /// tick.
    /// </summary>
    public class LinearFlyerMovement : IFlyerMovement
    {
        private FlyerPosition startPosition;
        private FlyerPosition targetPosition;

        public LinearFlyerMovement(EventManager.FlyerParameters flyerParams)
        {
        }
    }
}
