using Ixtarex.Engine;

namespace Game.Scripts
{
    /// <summary>
    /// Marks the object of a level that bounds the area where tiles are safe to spawn and play.
    /// </summary>
    [Component("Scripts/SafeTileArea")]
    public class SafeTileArea : Component
    {
    }
}
