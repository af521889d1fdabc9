namespace Game.Tutorials
{
    /// <summary>
    /// The tutorial shown when the player uses a character skill. None of its steps came with the game, so it
    /// completes as soon as it starts.
    /// </summary>
    public class SkillTutorial : Tutorial
    {
        public SkillTutorial(Booter booter) : base(booter, new TutorialStep[0])
        {
        }
    }
}
