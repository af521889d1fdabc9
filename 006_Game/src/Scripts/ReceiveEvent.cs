using Ixtarex.Engine;

namespace Game.Scripts
{
    /// <summary>
    /// Marks an object that waits for the board's events; a tile takes it off an object it shows
    /// as its mesh, so that the object does not stay waiting.
    /// </summary>
    [Component("Scripts/ReceiveEvent", false)]
    public class ReceiveEvent : Component
    {
    }
}
