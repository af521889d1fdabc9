namespace Game.Tutorials
{
    /// <summary>
    /// The tutorial shown when the player plays a challenge. None of its steps came with the game, so it
    /// completes as soon as it starts.
    /// </summary>
    public class ChallengeTutorial : Tutorial
    {
        public ChallengeTutorial(Booter booter) : base(booter, new TutorialStep[0])
        {
        }
    }
}
