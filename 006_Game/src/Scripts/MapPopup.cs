using Ixtarex.Engine;

namespace Game.Scripts
{
    /// <summary>
    /// Marks the popup of a map scene that a level's board is laid out against.
    /// </summary>
    [Component("Scripts/MapPopup")]
    public class MapPopup : Component
    {
    }
}
