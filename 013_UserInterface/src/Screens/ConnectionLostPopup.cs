using UserInterface.Components;

namespace UserInterface.Screens
{
    /// <summary>
    /// The screen that the UI root makes for the key "ii_connection_lost" (clip ConnectionLost): a menu
    /// holding the clip registered with it.
    /// </summary>
    public class ConnectionLostPopup : UIMenu
    {
    }
}
