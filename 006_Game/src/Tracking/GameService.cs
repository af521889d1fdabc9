namespace Game.Tracking
{
    /// <summary>
    /// The game's shared state that the move tracking reads: whether the deterministic ball has
    /// been played.
    /// </summary>
    public class GameService
    {
        public static GameService instance { get; } = new GameService();

        public CentralStorage centralStorage { get; } = new CentralStorage();

        public class CentralStorage
        {
            public bool deterministicBallPlayed { get; set; }
        }
    }
}
