using UserInterface.Components;

namespace UserInterface.Screens
{
    /// <summary>
    /// The screen that the UI root makes for the key "ii_completed_purchase_menu" (clip
    /// CompletedPurchasePopup): a menu holding the clip registered with it.
    /// </summary>
    public class CompletedPurchasePopup : UIMenu
    {
    }
}
