using Game.Components;
using Game.Components.Notifications;
using Game.DataTables;

namespace UserInterface.Screens
{
    /// <summary>
    /// A notification group's on/off state, as the options screen reads it: the state lives in the
    /// NotificationController's saved preferences.
    /// </summary>
    public static class NotificationGroupExtensions
    {
        /// <summary>
        /// A group keeps no copy of its state, so there is nothing to reload: IsReady reads the saved
        /// preferences each time.
        /// </summary>
        public static void UpdateFromPlayerPrefs(this NotificationGroup group)
        {
        }

        /// <summary>
        /// Whether the player has the group's notifications on.
        /// </summary>
        public static bool IsReady(this NotificationGroup group)
        {
            return Find.First<NotificationController>().IsGroupOn(group);
        }
    }
}
