using UserInterface.Components;

namespace UserInterface.Screens
{
    /// <summary>
    /// The screen that the UI root makes for the key "ii_try_again" (clip InfoPopup): a menu holding
    /// the clip registered with it.
    /// </summary>
    public class TryAgainPopup : UIMenu
    {
    }
}
