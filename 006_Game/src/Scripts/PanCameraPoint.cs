using Ixtarex.Engine;

namespace Game.Scripts
{
    /// <summary>
    /// Marks the point of a map scene that the camera pans to when a static board opens.
    /// </summary>
    [Component("Scripts/PanCameraPoint")]
    public class PanCameraPoint : Component
    {
    }
}
