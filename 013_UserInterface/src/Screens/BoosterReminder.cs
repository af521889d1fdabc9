using UserInterface.Components;

namespace UserInterface.Screens
{
    /// <summary>
    /// The screen that the UI root makes for the key "ii_booster_reminder_menu" (clip
    /// BoostersReminderPopup): a menu holding the clip registered with it.
    /// </summary>
    public class BoosterReminder : UIMenu
    {
    }
}
