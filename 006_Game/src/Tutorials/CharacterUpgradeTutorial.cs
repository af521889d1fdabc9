namespace Game.Tutorials
{
    /// <summary>
    /// The tutorial shown when the player upgrades a character. None of its steps came with the game, so it
    /// completes as soon as it starts.
    /// </summary>
    public class CharacterUpgradeTutorial : Tutorial
    {
        public CharacterUpgradeTutorial(Booter booter) : base(booter, new TutorialStep[0])
        {
        }
    }
}
