namespace Game.LevelEnd
{
    /// <summary>
    /// An event for the in-game dispenser that carries the dispenser's arguments.
    /// </summary>
    public class InGameDispenserAndContainer : InGameDispenserEventContainer
    {
        public InGameDispenserEventArgs DispenserEventArgs { get; set; }

        public InGameDispenserAndContainer(EventContainerType containerType) : base(containerType)
        {
        }
    }
}
