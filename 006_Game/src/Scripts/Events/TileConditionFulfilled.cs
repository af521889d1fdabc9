namespace Game.Scripts.Events
{
    /// <summary>
    /// The event a tile collection condition triggers as its collection completes; its payload is
    /// the collected tile's tag (EventManager.Trigger).
    /// </summary>
    public class TileConditionFulfilled
    {
    }
}
