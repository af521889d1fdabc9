using Game.Scripts.TapLogic;

namespace Game.Scripts
{
    /// <summary>
    /// A board obstacle that a collection nearby hits (a turtle, a post box, a fan, a bush...).
    /// </summary>
    public interface IHittable
    {
        /// <summary>
        /// Hits the obstacle.
        /// </summary>
        /// <param name="clusterProviderType">What made the cluster whose collection hit it.</param>
        void Hit(ClusterProviderType clusterProviderType);
    }
}
