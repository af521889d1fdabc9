using UserInterface.Components;

namespace UserInterface.Screens
{
    /// <summary>
    /// The screen that the UI root makes for the key "ii_connecting" (clip Login_Loading): a menu
    /// holding the clip registered with it.
    /// </summary>
    public class Connecting : UIMenu
    {
    }
}
