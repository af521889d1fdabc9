using UserInterface.Components;

namespace UserInterface.Screens
{
    /// <summary>
    /// The screen that the UI root makes for the key "ii_create_account" (clip Register_AccountPopup):
    /// a menu holding the clip registered with it.
    /// </summary>
    public class CreateAccount : UIMenu
    {
    }
}
