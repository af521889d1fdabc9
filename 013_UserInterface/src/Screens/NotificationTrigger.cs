/*
 * Chooses how the player is asked to enable notifications. When ConfigurationManager's
 * IsNotificationThroughPopup flag is on, ShowNotification first records
 * "ShowNotificationPopupDone" in encryptable local storage and then pushes a Notifications popup
 * with the enable-notification title and description keys. Otherwise it pushes a Permission
 * screen. The Notifications Yes button calls back into ShowNotification.
 */
using System.Diagnostics;
using Game;
using Ixtarex.Aspects;
using Ixtarex.Engine.UI.Diagnostics;
using UserInterface.Screens;
using Game.Components.Notifications;
using Game.Components;
using Game.DataTables;
using Ixtarex.Logs;
using Ixtarex.Engine;
using Config = Game.DataTables.ConfigDataTable.ConfigData;

namespace UserInterface.Screens
{
    public static class NotificationTrigger
    {
        [DebugAttribute("Debug")]
        public static bool AlwaysShowNotification
        {
            set { }
        }

        private static bool KCanShowNotification { get; }

        private static Config Config => DataTableManager.Instance.GetConfigDataSetting();

        private static TimeManager TimeManager => TimeManager.Instance;

        /// <summary>
        /// Returns the EncryptableLocalStorageComponent singleton, which is where the popup-done
        /// variable is recorded.
        /// </summary>
        private static EncryptableLocalStorageComponent Lst => EncryptableLocalStorageComponent.Instance;

        public static void ShowNotification()
        {
            // With the popup flag off, nothing is written to storage and the Permission screen is
            // shown directly.
            if (!ConfigurationManager.Instance.IsNotificationThroughPopup)
            {
                ApplicationManager.PushScreen(new Permission());
            }
            else
            {
                Lst.SetVariable("ShowNotificationPopupDone");
                ApplicationManager.PushScreen(new Notifications("TXT_ENABLE_NOTIFICATION_TITLE",
                    "TXT_ENABLE_NOTIFICATION_DES"));
            }
        }
    }
}
