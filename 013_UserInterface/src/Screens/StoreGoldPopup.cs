using UserInterface.Components;

namespace UserInterface.Screens
{
    /// <summary>
    /// The screen that the UI root makes for the key "ii_sp_store_item_gold" (clip StoreGoldPopup): a
    /// menu holding the clip registered with it.
    /// </summary>
    public class StoreGoldPopup : UIMenu
    {
    }
}
