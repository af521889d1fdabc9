namespace Game.LevelEnd
{
    /// <summary>
    /// An event for the in-game dispenser, of a kind.
    /// </summary>
    public class InGameDispenserEventContainer
    {
        public enum EventContainerType
        {
            InGameDispenserEvent
        }

        public EventContainerType ContainerType { get; }

        public InGameDispenserEventContainer(EventContainerType containerType)
        {
            ContainerType = containerType;
        }
    }
}
