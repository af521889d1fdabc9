using UserInterface.Components;

namespace UserInterface.Screens
{
    /// <summary>
    /// The screen of the new level pack: PostProgressNewLevels' Play handler puts it on the stage,
    /// after taking the menus above the root off the stack.
    /// </summary>
    public class IncrementalPack : UIMenu
    {
    }
}
