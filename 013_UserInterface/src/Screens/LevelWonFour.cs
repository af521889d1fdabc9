using UserInterface.Components;

namespace UserInterface.Screens
{
    /// <summary>
    /// The screen that the UI root makes for the key "ii_level_won_menu_chapter_4_zombie" (clip
    /// LevelWonMenuChapterFourZombie): a menu holding the clip registered with it.
    /// </summary>
    public class LevelWonFour : UIMenu
    {
    }
}
