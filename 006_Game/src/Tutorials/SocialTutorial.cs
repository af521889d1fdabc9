namespace Game.Tutorials
{
    /// <summary>
    /// The tutorial shown when the player opens the shop. None of its steps came with the game, so it
    /// completes as soon as it starts.
    /// </summary>
    public class SocialTutorial : Tutorial
    {
        public SocialTutorial(Booter booter) : base(booter, new TutorialStep[0])
        {
        }
    }
}
