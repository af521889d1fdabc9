using UserInterface.Components;

namespace UserInterface.Screens
{
    /// <summary>
    /// The screen that the UI root makes for the key "ii_boosters_purchase_menu" (clip
    /// BoostersPurchasePopup): a menu holding the clip registered with it.
    /// </summary>
    public class BoostersPopup : UIMenu
    {
    }
}
