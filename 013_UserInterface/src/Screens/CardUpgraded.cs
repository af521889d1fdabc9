using UserInterface.Components;

namespace UserInterface.Screens
{
    /// <summary>
    /// The screen that the UI root makes for the key "ii_card_upgrade" (clip Card_Upgrade): a menu
    /// holding the clip registered with it.
    /// </summary>
    public class CardUpgraded : UIMenu
    {
    }
}
