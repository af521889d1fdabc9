namespace Game.Scripts.Events
{
    /// <summary>
    /// The event a player's move starts with; its payload is the tile moved (EventManager.Trigger).
    /// </summary>
    public class MoveStartedEvent
    {
    }
}
