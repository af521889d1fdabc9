using UserInterface.Components;

namespace UserInterface.Screens
{
    /// <summary>
    /// The screen that the UI root makes for the key "ii_inventory_won" (clip Inventory_Won): a menu
    /// holding the clip registered with it.
    /// </summary>
    public class CardCollected : UIMenu
    {
    }
}
