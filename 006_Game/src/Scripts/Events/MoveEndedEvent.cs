namespace Game.Scripts.Events
{
    /// <summary>
    /// The event a player's move ends with; it has no payload (EventManager.Trigger).
    /// </summary>
    public class MoveEndedEvent
    {
    }
}
