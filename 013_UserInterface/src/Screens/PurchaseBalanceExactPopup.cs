using UserInterface.Components;

namespace UserInterface.Screens
{
    /// <summary>
    /// The screen that the UI root makes for the key "ii_no_currency_exact" (clip
    /// PurchaseBalanceExactPopup): a menu holding the clip registered with it.
    /// </summary>
    public class PurchaseBalanceExactPopup : UIMenu
    {
    }
}
