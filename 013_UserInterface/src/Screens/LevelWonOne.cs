using UserInterface.Components;

namespace UserInterface.Screens
{
    /// <summary>
    /// The screen that the UI root makes for the keys "ii_level_won_menu_chapter_1" (clip
    /// LevelWonMenuChapterOne), "ii_level_won_menu_chapter_1_zombie" (clip
    /// LevelWonMenuChapterOneZombie): a menu holding the clip registered with it.
    /// </summary>
    public class LevelWonOne : UIMenu
    {
    }
}
