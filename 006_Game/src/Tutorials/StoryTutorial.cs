namespace Game.Tutorials
{
    /// <summary>
    /// The tutorial shown when the player plays a story. None of its steps came with the game, so it
    /// completes as soon as it starts.
    /// </summary>
    public class StoryTutorial : Tutorial
    {
        public StoryTutorial(Booter booter) : base(booter, new TutorialStep[0])
        {
        }
    }
}
