namespace Game.Tutorials
{
    /// <summary>
    /// The tutorial shown when the player opens the character page. None of its steps came with the game, so it
    /// completes as soon as it starts.
    /// </summary>
    public class CharacterUpgradeStartTutorial : Tutorial
    {
        public CharacterUpgradeStartTutorial(Booter booter) : base(booter, new TutorialStep[0])
        {
        }
    }
}
