using UserInterface.Components;

namespace UserInterface.Screens
{
    /// <summary>
    /// The screen that the UI root makes for the key "ii_announcement_menu" (clip AnnouncementMenu): a
    /// menu holding the clip registered with it.
    /// </summary>
    public class AnnouncementMenu : UIMenu
    {
    }
}
