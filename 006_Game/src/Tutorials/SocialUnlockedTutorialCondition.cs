using UserInterface.Tutorials;

namespace Game.Tutorials
{
    /// <summary>
    /// When the shop is unlocked.
    /// Nothing in the game announces this condition's moment, so it never becomes valid and its
    /// tutorial is not booted.
    /// </summary>
    public class SocialUnlockedTutorialCondition : TutorialCondition
    {
        protected override void RegisterEvents()
        {
        }

        protected override void UnregisterEvents()
        {
        }
    }
}
