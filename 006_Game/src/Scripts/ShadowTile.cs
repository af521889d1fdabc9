using Ixtarex.Engine;

namespace Game.Scripts
{
    /// <summary>
    /// Marks a shadow tile: skill decorations that add components to the level's tiles pass it by.
    /// </summary>
    public class ShadowTile : Component
    {
    }
}
