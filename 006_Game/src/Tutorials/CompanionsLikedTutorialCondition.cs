using UserInterface.Tutorials;

namespace Game.Tutorials
{
    /// <summary>
    /// When a companion is liked enough.
    /// Nothing in the game announces this condition's moment, so it never becomes valid and its
    /// tutorial is not booted.
    /// </summary>
    public class CompanionsLikedTutorialCondition : TutorialCondition
    {
        /// <summary>
        /// Nothing reads the numbers it is given.
        /// </summary>
        public CompanionsLikedTutorialCondition(int first, int second)
        {
        }

        protected override void RegisterEvents()
        {
        }

        protected override void UnregisterEvents()
        {
        }
    }
}
