using UserInterface.Tutorials;

namespace Game.Tutorials
{
    /// <summary>
    /// When the first location's POI is to be shown.
    /// Nothing in the game announces this condition's moment, so it never becomes valid and its
    /// tutorial is not booted.
    /// </summary>
    public class LocationTutorialCondition : TutorialCondition
    {
        protected override void RegisterEvents()
        {
        }

        protected override void UnregisterEvents()
        {
        }
    }
}
