using Game.Utils;

namespace Game.Scripts.ColorMixerLevelMechanic
{
    /// <summary>
    /// Told of each ball collected on a color-mixer level, in the order the prioritizer sets.
    /// </summary>
    public interface IBallCollectedHandler
    {
        /// <summary>
        /// A ball of this color was collected.
        /// </summary>
        void OnBallCollected(BallColorUtils.BallColor ballColor);
    }
}
