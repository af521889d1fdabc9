using UserInterface.Components;

namespace UserInterface.Screens
{
    /// <summary>
    /// The screen that the UI root makes for the key "ii_level_packs" (clip LevelPacks): a menu holding
    /// the clip registered with it.
    /// </summary>
    public class LevelPacks : UIMenu
    {
    }
}
