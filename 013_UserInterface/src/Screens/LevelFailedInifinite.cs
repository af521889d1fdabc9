using UserInterface.Components;

namespace UserInterface.Screens
{
    /// <summary>
    /// The screen that the UI root makes for the key "ii_level_failed_infinite_menu", with which no
    /// clip is registered.
    /// </summary>
    public class LevelFailedInifinite : UIMenu
    {
    }
}
