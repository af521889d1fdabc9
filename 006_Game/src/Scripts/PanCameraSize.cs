using Ixtarex.Engine;

namespace Game.Scripts
{
    /// <summary>
    /// Scales the camera of a map scene when a level opens on it: the size is multiplied by the
    /// ratio.
    /// </summary>
    [Component("Scripts/PanCameraSize")]
    public class PanCameraSize : Component
    {
        public float SizeRatio { get; set; } = 1f;

        public float GetSizeRatio()
        {
            return SizeRatio;
        }
    }
}
