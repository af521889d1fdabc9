/*
 * Schedules the game's local notifications through the native notification system and keeps the
 * player's on or off choice per group in local storage. OnPostStart loads the cache, then either
 * schedules right away or, on a first start, turns every group on through SetAllNotification,
 * which schedules too. ScheduleLocalNotifications hooks the daily-login reward and push-token
 * events, requests a token or registers, then schedules the daily-login row. Before the first run
 * completes, or when the cached date is before today, it also schedules the gift reminder and
 * BuildTLCandTLE's notifications and saves the cache. Otherwise it reschedules only the reminder.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Ixtarex;
using Ixtarex.Aspects;
using Ixtarex.Engine;
using Ixtarex.Util;
using Game.Components.Notifications.Builders;
using Game.DailyLogin;
using Game.DataTables;
using Game.SideProgress.BattlePass;
using Game.Utils;
using Newtonsoft.Json;
using NativeNotificationSystem = Ixtarex.Engine.NativeNotificationSystem;

namespace Game.Components.Notifications
{
    [Component("Components/PushNotification")]
    public sealed partial class NotificationController : Component, IFastAccess
    {
        #region Constants
        public const string kDefaultNotificationSound = "sfx_pn";
        #endregion

        #region Variables    
        /// <summary>
        /// Raised first in every ScheduleLocalNotifications call, so subscribers act before any
        /// handler is hooked or any notification is scheduled.
        /// </summary>
        public event Action OnBeforeNotificationsScheduled;
        /// <summary>
        /// Captured from the native system's shared instance when the component is created; every
        /// native call here goes through it.
        /// </summary>
        public NativeNotificationSystem NativeNotificationController { get; } = NativeNotificationSystem.Instance;

        /// <summary>
        /// Read anew on each access from the first NotificationDataTable found, and null when there
        /// is none, so such a table must exist before anything here schedules or sets preferences.
        /// </summary>
        public List<NotificationData> NotificationData => Find.First<NotificationDataTable>()?.NotificationData;
        public BattlePassDataProvider BattlePassData { get; }

        /// <summary>
        /// Property that persist caching the push notification login system in order to go smoother between battles
        /// </summary>
        public NotificationControllerSaveData CacheData { get; private set; }

        /// <summary>
        /// Loads and saves CacheData; it is created in OnPostStart, so RefreshCache can only run
        /// after that.
        /// </summary>
        private LocalStorageBinder<NotificationController, NotificationControllerSaveData> _binder;
        private ConfigDataTable.ConfigData configData => UserDataProvider.ConfigData;


        #endregion

        #region Base Class Methods and Overrides
        public override void OnPostStart()
        {
            // The player's choice of groups is kept by the storage binder; a first start turns every
            // group of the table on. Either way the notifications are scheduled.
            _binder = new LocalStorageBinder<NotificationController, NotificationControllerSaveData>(this, false);
            // LoadCache may give null or a cache without preferences; both cases fall through to
            // the first-start setup below.
            CacheData = _binder.LoadCache();
            if (CacheData?.NotificationPreferences != null)
            {
                ScheduleLocalNotifications();
                return;
            }
            // A fresh cache must exist before SetAllNotification writes its preferences; its
            // DailyLoginNotificationTime stays at the default minimum, so the date check in
            // scheduling treats today as new.
            CacheData = new NotificationControllerSaveData();
            SetAllNotification(true);
        }

        //Stops after the base stop
        public override void OnStop()
        {
            base.OnStop();
            // Detaches the token handler that each schedule attaches, so the shared native
            // instance stops calling into this component.
            NativeNotificationController.OnPushTokenRegistered -= OnDeviceTokenRegistered;
        }
        #endregion

        #region Custom methods

        /// <summary>
        /// Starts registration with no cancellation; it returns void, so callers cannot await it.
        /// It is also used again after a failed token upload.
        /// </summary>
        public async void RegisterNotification()
        {
            await NativeNotificationController.RegisterAsync(System.Threading.CancellationToken.None);
        }

        public void CancelNotifications()
        {
            NativeNotificationController.CancelAllLocalNotifications();
        }


        /// <summary>
        /// This method schedules all the local notifications needed for the day and takes consideration of the current 
        /// segmentation of the user
        /// </summary>
        public void ScheduleLocalNotifications()
        {
            OnBeforeNotificationsScheduled?.SafeInvoke();

            // The handler is added only when the daily login is on the player's object. Without
            // it, claiming the daily login does not reschedule. Each schedule adds it once.
            var sender = gameObject.GetComponent(typeof(DailyLoginComponent)) as DailyLoginComponent;
            EventHandler evt = OnDailyLoginAcquired;
            if (sender != null)
            {
                // Removing a handler that is not attached does nothing, so remove-then-add leaves
                // exactly one subscription after any number of calls.
                sender.OnRewardAcquired -= evt;
                sender.OnRewardAcquired += evt;
            }
           
            // Until the first run completes, only a device token is requested; after that,
            // permissions are requested and registration runs where supported.
            if (!GetComponent<UserDataProviderController>().FirstRunComplete)
            {
                NativeNotificationController.GetDeviceToken();
            }
            else
            {
                RegisterNotificationAtStart();
            }
            
            // The delegate is built from this method, so the method-group removals here and in
            // OnDeviceTokenRegistered match it by target and method.
            NativeNotificationController.OnPushTokenRegistered -= OnDeviceTokenRegistered;
            NativeNotificationController.OnPushTokenRegistered += new Action<object, string>(this.OnDeviceTokenRegistered);
            // The table's daily-login row is scheduled on every call; First throws when there is
            // no DAILY_LOGIN row, a precondition DailyLoginBuilder shares.
            ScheduleLocalNotification(NotificationData.First(x => x.Setting == Setting.DAILY_LOGIN));

            // Example: a cache saved yesterday holds yesterday's date, so today is greater and the
            // full set is rebuilt; a cache saved earlier today gives equal dates and takes the
            // else branch. With CacheData null, the lifted comparison is false.
            if (!GetComponent<UserDataProviderController>().FirstRunComplete ||
                DateTimeOffset.Now.Date > CacheData?.DailyLoginNotificationTime.Date)
            {
                // RefreshCache then stamps today's date, so later calls on the same day take the
                // else branch.
                new DailyLoginBuilder().BuildNotifications(NotificationData).Concat(BuildTLCandTLE())
                    .ForEach(ScheduleLocalNotification);
                RefreshCache();
            }
            else
            {
                // DailyLoginBuilder builds a single reminder for tomorrow, and this call picks it
                // by identifier.
                var dailyLogin =
                    new DailyLoginBuilder().BuildNotifications(NotificationData).First(x => x.Identifier == "1");
                ScheduleLocalNotification(dailyLogin);
            }
           
            Log.Info($"Notifications for {UserDataProvider.UserId} registered");
        }

        public void RegisterNotificationAtStart()
        {
            // Nothing is requested or registered when the native check reports no support.
            if (NativeNotificationController.CheckSupportNotification())
            {
                NativeNotificationController.RequestNotificationPermissions();
                NativeNotificationController.Register();
            }
        }

        //Sets all notifications on or off, saving into the cache
        public void SetAllNotification(bool enabled)
        {
            // Each distinct group in the table gets the same flag; for example, rows in groups A,
            // A and B give {A: enabled, B: enabled}.
            CacheData.NotificationPreferences = NotificationData.Select(d => d.Group).Distinct()
                .ToDictionary(data => data, data => enabled);
            // CheckTLCandTLE runs with the new preferences already in place and before scheduling.
            CheckTLCandTLE();
            // Preferences set here reach storage only through the RefreshCache inside scheduling,
            // which runs before the first run completes or on a new day.
            ScheduleLocalNotifications();
        }

        public void SetNotificationGroupAbility(NotificationGroup group, bool enabled)
        {
            // The indexer adds a missing group and overwrites one that is present; CacheData and
            // its dictionary must already exist, as OnPostStart ensures.
            CacheData.NotificationPreferences[group] = enabled;
            CheckTLCandTLE();
            // Saved before scheduling, so the choice persists even when scheduling takes the
            // same-day branch.
            RefreshCache();
            ScheduleLocalNotifications();
        }
        #endregion

        #region Private methods
        /// <summary>
        /// Runs when the daily-login reward is claimed: it cancels the pending gift reminder by its
        /// identifier and schedules a fresh one for tomorrow at the daily-login time of day.
        /// </summary>
        private void OnDailyLoginAcquired(object sender, EventArgs e)
        {
            var notification = new DailyLoginBuilder().BuildNotifications(NotificationData).First(x => x.Identifier == "1");
            NativeNotificationController.CancelLocalNotification(notification.Identifier);
            ScheduleLocalNotification(notification);
        }

        private async void OnDeviceTokenRegistered(object sender, string token)
        {
            if (PlatformHelper.IsPlayDeviceAndroidDebugHack())
            {
                return;
            }
            
            var uploaded = await new NotificationsProvider().UploadDeviceToken(PlatformPath.UserDataDomain, token);
            if (!uploaded)
            {
                // Detaching first keeps the new registration from re-entering this upload; only a
                // later ScheduleLocalNotifications attaches the handler again.
                NativeNotificationController.OnPushTokenRegistered -= OnDeviceTokenRegistered;
                RegisterNotification();
            }
        }

        //Global method for refreshing the cached state of the player's segmentation
        private void RefreshCache()
        {
            // Replaces the cache with a new object that keeps the preferences and stores today's
            // date at the daily-login row's time of day; for example, a row time of 09:00 stores
            // today at 09:00.
            CacheData = new NotificationControllerSaveData
            {
                NotificationPreferences = CacheData.NotificationPreferences,
                DailyLoginNotificationTime = new DailyLoginBuilder().BuildTime(NotificationData)
            };
            // Saved at once, so the date check in scheduling sees it, including on the next start.
            _binder.SaveCache(CacheData);
        }

        private void ScheduleLocalNotification(NotificationData properData)
        {
            var localNotification =
                NativeNotificationController.CreateNotificationBuilder(properData.Identifier, properData.Message);
            // Each trigger is added only when its flag is set; a row with none set gets only the
            // cheat trigger, if the cheat is on.
            if (properData.FirstTriggerSet)
            {
                localNotification.AddFirstTrigger(properData.Fire.Date, properData.Fire.TimeOfDay,
                    properData.Fire.IsRepeating);
            }

            if (properData.SecondTriggerSet) {
                // The second trigger comes from Time and can be set to follow the previous one.
                localNotification.AddSecondTrigger(properData.Time.Date, properData.Time.TimeOfDay,
                    properData.Time.IsRepeating, properData.Time.GoAfterPrevious);
            }
            
            if (properData.ThirdTriggerSet) {
                WithThirdTrigger(properData, localNotification);
            }

            // The debug cheat makes every notification scheduled fall due ten seconds from now.
            if (NotificationCheats.TriggerAvailableNotificationsAfter10Sec) {
                DateTime due = DateTime.Now.AddSeconds(10);
                // Added after the row's own triggers, with repeating off.
                localNotification.AddFirstTrigger(due.Date, due.TimeOfDay, false);
            }
         
            // The Setting's name, such as DAILY_LOGIN, is attached as the payload.
            localNotification.AddNotificationPayload(properData.Setting.ToString()) .Build();
            
            NativeNotificationController.Schedule(localNotification.Build());
        }
        #endregion
    }
}
