using UserInterface.Tutorials;

namespace Game.Tutorials
{
    /// <summary>
    /// When the first companion is unlocked.
    /// Nothing in the game announces this condition's moment, so it never becomes valid and its
    /// tutorial is not booted.
    /// </summary>
    public class CompanionsTutorialCondition : TutorialCondition
    {
        /// <summary>
        /// The tutorials it is given are those the companion tutorial follows; nothing reads them.
        /// </summary>
        public CompanionsTutorialCondition(System.Collections.Generic.List<string> tutorialIds)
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
