namespace Game.LevelEnd
{
    /// <summary>
    /// Makes the bomb blocks of the level end.
    /// </summary>
    public class BombPool : TileGroupPool<BombGroup>
    {
        public static BombPool Shared { get; } = new BombPool();
    }
}
