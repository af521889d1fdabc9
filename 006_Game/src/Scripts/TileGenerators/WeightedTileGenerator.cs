using Ixtarex.Engine;

namespace Game.Scripts.TileGenerators
{
    /// <summary>
    /// Generates the tiles a spawner drops, picked by their weights.
    /// </summary>
    public class WeightedTileGenerator : Component
    {
    }
}
