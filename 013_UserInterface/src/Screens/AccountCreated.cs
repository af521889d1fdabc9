using UserInterface.Components;

namespace UserInterface.Screens
{
    /// <summary>
    /// The screen that the UI root makes for the key "ii_account_created" (clip Register_Setup): a menu
    /// holding the clip registered with it.
    /// </summary>
    public class AccountCreated : UIMenu
    {
    }
}
