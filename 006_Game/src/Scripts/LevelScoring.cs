namespace Game.Scripts
{
    /// <summary>
    /// The level's scoring of moves: the moves it has already charged, which the level end does not
    /// count again when it decides on frenzy music.
    /// </summary>
    public class LevelScoring
    {
        public int MovesCharged { get; set; }
    }
}
