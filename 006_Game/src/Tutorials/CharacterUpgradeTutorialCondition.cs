using UserInterface.Tutorials;

namespace Game.Tutorials
{
    /// <summary>
    /// When a character can first be upgraded.
    /// Nothing in the game announces this condition's moment, so it never becomes valid and its
    /// tutorial is not booted.
    /// </summary>
    public class CharacterUpgradeTutorialCondition : TutorialCondition
    {
        protected override void RegisterEvents()
        {
        }

        protected override void UnregisterEvents()
        {
        }
    }
}
