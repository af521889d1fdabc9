namespace Game.Scripts.Events
{
    /// <summary>
    /// The event fired when a tile starts to spawn its custom flyer: the tile, and the tag of its
    /// cluster's tile (EventManager.FireEvent).
    /// </summary>
    public class CustomFlyerSpawnStartedEvent
    {
        public CustomFlyerSpawnStartedEvent(Tile tile, string tag)
        {
            Tile = tile;
            Tag = tag;
        }

        public Tile Tile { get; }

        public string Tag { get; }
    }
}
