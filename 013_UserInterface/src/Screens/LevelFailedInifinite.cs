using UserInterface.Components;

namespace UserInterface.Screens
{
    /// <summary>
    /// The screen that the UI root makes for the key "ii_level_failed_infinite_menu": a menu holding
    /// the clip registered with it.
    /// </summary>
    public class LevelFailedInifinite : UIMenu
    {
    }
}
