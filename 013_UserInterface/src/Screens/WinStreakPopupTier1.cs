using UserInterface.Components;

namespace UserInterface.Screens
{
    /// <summary>
    /// The screen that the UI root makes for the key "ii_win_streak_tier_1" (clip WinStreakTier1): a
    /// menu holding the clip registered with it.
    /// </summary>
    public class WinStreakPopupTier1 : UIMenu
    {
    }
}
