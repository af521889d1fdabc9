using UserInterface.Components;

namespace UserInterface.Screens
{
    /// <summary>
    /// The screen that the UI root makes for the key "ii_card_upgrade_none" (clip Card_Upgrade_NoWG): a
    /// menu holding the clip registered with it.
    /// </summary>
    public class CardUpgradedNone : UIMenu
    {
    }
}
