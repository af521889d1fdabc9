namespace Game.Tutorials
{
    /// <summary>
    /// The tutorial shown when the player starts a level. None of its steps came with the game, so it
    /// completes as soon as it starts.
    /// </summary>
    public class LevelStartTutorial : Tutorial
    {
        public LevelStartTutorial(Booter booter) : base(booter, new TutorialStep[0])
        {
        }
    }
}
