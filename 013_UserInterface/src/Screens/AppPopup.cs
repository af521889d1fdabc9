using UserInterface.Components;

namespace UserInterface.Screens
{
    /// <summary>
    /// The screen that the UI root makes for the key "ii_app_popup" (clip AppPopup): a menu holding the
    /// clip registered with it.
    /// </summary>
    public class AppPopup : UIMenu
    {
    }
}
