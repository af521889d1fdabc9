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

        public SmoothFlyerMovement(EventManager.FlyerParameters flyerParams)
        {
        }
    }
}
