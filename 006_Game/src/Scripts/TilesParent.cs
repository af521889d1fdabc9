using Ixtarex.Engine;

namespace Game.Scripts
{
    /// <summary>
    /// Marks the object of a level under which its tiles are kept.
    /// </summary>
    [Component("Scripts/TilesParent")]
    public class TilesParent : Component
    {
    }
}
