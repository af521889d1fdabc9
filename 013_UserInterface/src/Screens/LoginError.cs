using UserInterface.Components;

namespace UserInterface.Screens
{
    /// <summary>
    /// The screen that the UI root makes for the key "ii_loging_error" (clip Login_Error): a menu
    /// holding the clip registered with it.
    /// </summary>
    public class LoginError : UIMenu
    {
    }
}
