using Ixtarex.Engine;

namespace Game.Scripts.TileGenerators
{
    /// <summary>
    /// Generates the special items the spawning points drop as the board changes.
    /// </summary>
    [Component("Scripts/Tile Generators/Dynamic Special Item Generator")]
    public class DynamicSpecialItemGenerator : Component
    {
    }
}
