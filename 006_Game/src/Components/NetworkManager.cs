using Game.Scripts;
using Ixtarex.Engine;

namespace Game.Components
{
    /// <summary>
    /// The game's view of the network: whether the device is online, and the seeker a tile's
    /// collect is produced for when any target will do.
    /// </summary>
    public class NetworkManager
    {
        /// <summary>
        /// The seeker that takes any target.
        /// </summary>
        public static readonly TargetSeeker anySeeker = new TargetSeeker();

        public static NetworkManager Instance { get; } = new NetworkManager();

        /// <summary>
        /// True when the device has a network link.
        /// </summary>
        public bool IsConnected => Platform.PlatformUtil.IsConnected();
    }
}
