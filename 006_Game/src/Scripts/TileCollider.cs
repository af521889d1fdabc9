using Ixtarex.Engine;

namespace Game.Scripts
{
    /// <summary>
    /// The collider a tile is tapped and hit through; disabling it takes the tile out of play.
    /// </summary>
    [Component("Scripts/TileCollider")]
    public class TileCollider : Component
    {
    }
}
