/*
 * Screen for the player's notification preferences. The constructor finds the
 * NotificationController and copies the groups that key its cached preferences. When the screen is
 * added to the stage, and on checkbox or popup-removal events, each group is refreshed from player
 * prefs after a 50 ms delay. Focus-in sets ClearLossManager.isNotificationOptionScreenShown, and
 * removal from the stage clears it. The close button ends the screen through KillMySelf and is
 * also the back key handler.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.CompilerServices;
using System.Threading.Tasks;
using Game.DataTables;
using Ixtarex.Aspects;
using Ixtarex.Engine.UI;
using Ixtarex.Engine.UI.Controls;
using Ixtarex.Engine.UI.Flash.Display;
using Game.Components;
using Game.Components.Notifications;
using UserInterface.Components;
using UserInterface.MovieClips;
using TouchEventArgs = Ixtarex.Engine.UI.Flash.Display.TouchEventArgs;

namespace UserInterface.Screens
{
    public class NotificationOptions : UIMenu, IFastAccess
    {
        public UITextField header;
        public TemplateBg bg;
        public MovieClip panel;
        public MovieClip render, renderLeft, renderRight, scrollArea;
        public UIButton btnClose;

        private List<object> fadeObjects;

        public Action<NotificationGroup, bool> OnNotificationChange { private get; set; }
        private NotificationGroup[] categories;
        private NotificationController notificationController;
        private NotificationOptionsLine selectedLine;

        /// <summary>
        /// The categories are the notification groups the player's preferences hold.
        /// </summary>
        public NotificationOptions()
        {
            notificationController = Find.First<NotificationController>();
            // ToArray takes a snapshot, so groups added to the preferences later are not listed
            // here.
            categories = notificationController.CacheData.NotificationPreferences.Keys.ToArray();
        }

        protected override void OnAddedToStage(object sender, EventArgs e)
        {
            base.OnAddedToStage(sender, e);
            CheckNotificationSettingEnabled();
        }

        public override void OnFocusIn(ViewsStackActionArgs<Menu> actionArgs)
        {
            base.OnFocusIn(actionArgs);
            ClearLossManager.isNotificationOptionScreenShown = true;
        }

        private void CheckNotificationSettingEnabled()
        {
            CheckNotificationSettingEnabled(50);
        }

        /// <summary>
        /// Being async void, it returns to its callers at once; after the delay each group reloads
        /// from player prefs. allDisabled stays true only when no group reports IsReady.
        /// </summary>
        private async void CheckNotificationSettingEnabled(int delay)
        {
            await Task.Delay(delay);

            bool allDisabled = true;

            foreach (NotificationGroup category in categories)
            {
                category.UpdateFromPlayerPrefs();

                if (category.IsReady())
                {
                    allDisabled = false;
                }
            }
        }

        private void CheckboxNotifications_CheckedChanged(object sender, EventArgs e)
        {
            CheckNotificationSettingEnabled();
        }

        private void OnNotificationPopupRemove(object sender, EventArgs args)
        {
            CheckNotificationSettingEnabled();
        }

        private void BtnClose_TouchTap(object sender, TouchEventArgs touchEvent)
        {
            KillMySelf();
        }

        protected override void OnResize(object sender, EventArgs e)
        {
            base.OnResize(sender, e);
        }

        protected override void OnRemovedFromStage(object sender, EventArgs e)
        {
            // Cleared before base cleanup, mirroring the set in OnFocusIn.
            ClearLossManager.isNotificationOptionScreenShown = false;
            base.OnRemovedFromStage(sender, e);
        }

        public override InteractiveObject BackKeyHandler
        {
            get
            {
                return btnClose;
            }
        }

        /// <summary>
        /// Every token falls through to FastSetFallback.
        /// </summary>
        void IFastAccess.SetFastValue(int token, int level, object value)
        {
            switch (this.FastGetTokenKey(token, level))
            {
                default:
                {
                    this.FastSetFallback(token, level, value);
                    break;
                }
            }
        }

        private static Dictionary<FastTokenKey, int> __FastAccessMap;
    }
}
