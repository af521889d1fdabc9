namespace Game.Tutorials
{
    /// <summary>
    /// The tutorial shown when the player unlocks the first companion. None of its steps came with the game, so it
    /// completes as soon as it starts.
    /// </summary>
    public class TutorialUnlockCompanion : Tutorial
    {
        public TutorialUnlockCompanion(Booter booter) : base(booter, new TutorialStep[0])
        {
        }
    }
}
