using Game.Components;
using Ixtarex.Engine;

namespace Game.Scripts
{
    /// <summary>
    /// The overlay that darkens the screen around its cutout source (a level cuts its board out of
    /// it).
    /// </summary>
    [Component("Scripts/DarkOverlay")]
    public class DarkOverlay : Component
    {
        public static DarkOverlay Instance => Find.First<DarkOverlay>();

        public Component CutoutSource;
    }
}
