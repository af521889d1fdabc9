using UserInterface.Components;

namespace UserInterface.Screens
{
    /// <summary>
    /// The screen that the UI root makes for the key "ii_login_menu" (clip LoginMenu): a menu holding
    /// the clip registered with it.
    /// </summary>
    public class LoginMenu : UIMenu
    {
    }
}
