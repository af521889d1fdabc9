using UserInterface.Components;

namespace UserInterface.Screens
{
    /// <summary>
    /// The screen that the UI root makes for the key "ii_sp_store_item_3" (clip
    /// StoreLimitedEventPopup): a menu holding the clip registered with it.
    /// </summary>
    public class StoreLimitedEventPopup : UIMenu
    {
    }
}
