namespace Game.LevelEnd
{
    /// <summary>
    /// The shared bomb settings of the level end: how many of the moves left make one bomb.
    /// </summary>
    public static class BombManager
    {
        public static int MovesForBomb { get; set; }
    }
}
