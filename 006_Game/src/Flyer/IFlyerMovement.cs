using Ixtarex.Engine;

namespace Game.Flyer
{
    /// <summary>
    /// How a flyer travels from its start to its target position; FlyerTween steps it each tick.
    /// </summary>
    public interface IFlyerMovement
    {
        /// <summary>
        /// Moves the flyer by the given distance along its path; true once it has arrived.
        /// </summary>
        bool Move(GameObject flyer, float distance);
    }
}
