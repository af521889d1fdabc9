namespace Game.Scripts.Powerups
{
    /// <summary>
    /// The level whose tiles a powerup combo is checked on.
    /// </summary>
    public class TileConnectors
    {
        public TileConnectors(Level level)
        {
            Level = level;
        }

        public Level Level { get; }
    }
}
