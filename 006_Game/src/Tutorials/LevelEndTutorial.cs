namespace Game.Tutorials
{
    /// <summary>
    /// The tutorial shown when the player ends a level. None of its steps came with the game, so it
    /// completes as soon as it starts.
    /// </summary>
    public class LevelEndTutorial : Tutorial
    {
        public LevelEndTutorial(Booter booter) : base(booter, new TutorialStep[0])
        {
        }
    }
}
