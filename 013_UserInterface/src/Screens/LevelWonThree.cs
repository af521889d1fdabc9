using UserInterface.Components;

namespace UserInterface.Screens
{
    /// <summary>
    /// The screen that the UI root makes for the keys "ii_level_won_menu_chapter_3" (clip
    /// LevelWonMenuChapterThree), "ii_level_won_menu_chapter_3_zombie" (clip
    /// LevelWonMenuChapterThreeZombie): a menu holding the clip registered with it.
    /// </summary>
    public class LevelWonThree : UIMenu
    {
    }
}
