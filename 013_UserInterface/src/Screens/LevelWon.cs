using UserInterface.Components;

namespace UserInterface.Screens
{
    /// <summary>
    /// The screen that the UI root makes for the key "ii_level_won_menu" (clip LevelWonMenu): a menu
    /// holding the clip registered with it.
    /// </summary>
    public class LevelWon : UIMenu
    {
    }
}
