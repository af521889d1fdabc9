using UserInterface.Components;

namespace UserInterface.Screens
{
    /// <summary>
    /// The screen that the UI root makes for the key "ii_sp_store_item_platinum" (clip
    /// StorePlatinumPopup): a menu holding the clip registered with it.
    /// </summary>
    public class StorePlatinumPopup : UIMenu
    {
    }
}
