using UserInterface.Components;

namespace UserInterface.Screens
{
    /// <summary>
    /// The screen that the UI root makes for the key "ii_chapter_complete" (clip
    /// Campign_Chapter_Complete): a menu holding the clip registered with it.
    /// </summary>
    public class ChapterComplete : UIMenu
    {
    }
}
