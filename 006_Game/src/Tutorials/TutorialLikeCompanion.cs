namespace Game.Tutorials
{
    /// <summary>
    /// The tutorial shown when the player likes the first companion. None of its steps came with the game, so it
    /// completes as soon as it starts.
    /// </summary>
    public class TutorialLikeCompanion : Tutorial
    {
        public TutorialLikeCompanion(Booter booter) : base(booter, new TutorialStep[0])
        {
        }
    }
}
