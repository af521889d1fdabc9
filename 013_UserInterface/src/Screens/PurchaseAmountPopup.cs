using UserInterface.Components;

namespace UserInterface.Screens
{
    /// <summary>
    /// The screen that the UI root makes for the key "ii_item_amount" (clip PurchaseAmountPopup): a
    /// menu holding the clip registered with it.
    /// </summary>
    public class PurchaseAmountPopup : UIMenu
    {
    }
}
