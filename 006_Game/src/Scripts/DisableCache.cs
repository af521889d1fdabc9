using Ixtarex.Engine;

namespace Game.Scripts
{
    /// <summary>
    /// A component of the camera and light objects that a level switches off when its loading is logged too often.
    /// </summary>
    [Component("Scripts/DisableCache")]
    public class DisableCache : Component
    {
    }
}
