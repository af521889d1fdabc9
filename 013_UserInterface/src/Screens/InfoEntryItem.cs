using UserInterface.Components;

namespace UserInterface.Screens
{
    /// <summary>
    /// The screen that the UI root makes for the key "ii_info_item" (clip InfoItem): a menu holding the
    /// clip registered with it.
    /// </summary>
    public class InfoEntryItem : UIMenu
    {
    }
}
