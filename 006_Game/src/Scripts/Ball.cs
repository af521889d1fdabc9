using Game.Scripts.TapLogic;

namespace Game.Scripts
{
    /// <summary>
    /// A ball on the board: the tile it sits on and the cluster it belongs to.
    /// </summary>
    public class Ball
    {
        public Tile Tile { get; set; }

        public Cluster Cluster { get; set; }
    }
}
