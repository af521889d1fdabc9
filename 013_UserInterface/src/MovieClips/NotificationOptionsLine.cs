/*
 * One option line for a notification group. Its checkbox starts from the controller's cached
 * preference for the group, and each tap flips the checkbox and sends the new value to
 * NotificationController. The checkbox's CheckedChanged is forwarded through the CheckedChanged
 * action so the owner can react.
 */
using System;
using Ixtarex.Engine.UI.Flash.Display;
using UserInterface.Components;
using Game.Components;
using Game.DataTables;
using Game.Components.Notifications;

namespace UserInterface.MovieClips
{
    public class NotificationOptionsLine : UITextField
    {
        public Checkbox checkbox;
        public NotificationGroup group;

        public Action<object, EventArgs> CheckedChanged { get; internal set; }

        public NotificationOptionsLine(NotificationGroup group) : base()
        {
            this.group = group;
            // Indexing the cached preferences by group expects an entry for every group a line is
            // built for.
            checkbox.Checked = Find.First<NotificationController>().CacheData.NotificationPreferences[group];

            checkbox.TouchTap += CheckBox_TouchTap;
            checkbox.CheckedChanged += CheckboxNotifications_CheckedChanged;
        }

        private void CheckBox_TouchTap(object sender, TouchEventArgs touchEvent)
        {
            checkbox.Checked = !checkbox.Checked;
            // Passes the stored group, so the change always applies to the group this line was
            // built for.
            OnValueChanged(group, checkbox.Checked);
        }

        private void CheckboxNotifications_CheckedChanged(object sender, EventArgs e)
        {
            // With no handler set, the forwarded event is simply dropped.
            CheckedChanged?.Invoke(sender, e);
        }

        /// <summary>
        /// The player's choice for the group reaches the notification controller, which keeps it.
        /// </summary>
        public void OnValueChanged(NotificationGroup group, bool value)
        {
            Find.First<NotificationController>().SetNotificationGroupAbility(group, value);
        }
    }
}
