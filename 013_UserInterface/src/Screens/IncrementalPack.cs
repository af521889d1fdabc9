using UserInterface.Components;

namespace UserInterface.Screens
{
    /// <summary>
    /// The screen of the new level pack: PostProgressNewLevels opens it when the player taps Play,
    /// over the root of the menu stack.
    /// </summary>
    public class IncrementalPack : UIMenu
    {
    }
}
