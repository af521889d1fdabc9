using Ixtarex.Engine;

namespace Game.Scripts
{
    /// <summary>
    /// Marks a tile's visual as held by its tile: the tile takes it off a visual it lets go of
    /// (when it stops, or when the visual is left to recycle).
    /// </summary>
    [Component("Scripts/IInterceptor", false)]
    public class IInterceptor : Component
    {
    }
}
