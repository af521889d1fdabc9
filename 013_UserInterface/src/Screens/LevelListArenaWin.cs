using UserInterface.Components;

namespace UserInterface.Screens
{
    /// <summary>
    /// The screen that the UI root makes for the key "ii_level_list_arena_won_menu" (clip
    /// LevelList_Arena_WonMenu): a menu holding the clip registered with it.
    /// </summary>
    public class LevelListArenaWin : UIMenu
    {
    }
}
