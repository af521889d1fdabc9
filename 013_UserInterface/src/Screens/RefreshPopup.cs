using UserInterface.Components;

namespace UserInterface.Screens
{
    /// <summary>
    /// The screen that the UI root makes for the key "ii_refresh_error_menu" (clip RefreshError): a
    /// menu holding the clip registered with it.
    /// </summary>
    public class RefreshPopup : UIMenu
    {
    }
}
