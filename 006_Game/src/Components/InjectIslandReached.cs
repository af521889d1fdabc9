using Ixtarex.Engine;

namespace Game.Components
{
    /// <summary>
    /// The component of the progression's object that the campaign is handed to tell of the
    /// islands reached on the map.
    /// </summary>
    [Component("Components/InjectIslandReached")]
    public class InjectIslandReached : Component
    {
    }
}
