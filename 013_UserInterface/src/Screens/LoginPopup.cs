using UserInterface.Components;

namespace UserInterface.Screens
{
    /// <summary>
    /// The screen that the UI root makes for the key "ii_login_popup" (clip Login_Popup): a menu
    /// holding the clip registered with it.
    /// </summary>
    public class LoginPopup : UIMenu
    {
    }
}
