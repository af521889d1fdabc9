/*
 * Controls the side-progress variant of the event main screen. It connects the screen's buttons
 * and the map, battle pass, photo wall, out-of-lives and connectivity events to handlers that
 * close screens, reopen the map scene and start the side-progress narrative. Init builds the
 * controller, and the constructor runs OnAddedToStage at once: that clears earlier subscriptions,
 * resets the banner, sets the TLE enabled state and registers the panel with the side-progress
 * manager. Focus-in then attaches the button and redirection handlers through SuccessfulFocusIn,
 * either at once or after the map scene reports ready, and that path ends by forcing the narrative
 * to start. The TLE button's visibility and enabled state are recomputed from several places:
 * pending redirections with connection status, the active map chunk, and BlockTLE's delayed check
 * of screens, popups and hints.
 */
using System;
using Ixtarex.Logs;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.CompilerServices;
using System.Threading;
using System.Threading.Tasks;
using Game;
using Game.Components.CampaignMap;
using Game.Online;
using Game.Scripts.Events;
using Game.SideProgress;
using Ixtarex.Engine.UI.Controls;
using Ixtarex.Engine.UI.Flash.Display;
using Ixtarex.Engine.UI.Flash.Events;
using Ixtarex.Engine.UI.Flash.Text;
using UserInterface.Redirections;
using UI = UserInterface.Screens;

namespace UserInterface.Screens
{
	public class EventMainForSideprogress : IEventMainController
	{
        /// <summary>
        /// Photo wall command built once in the constructor and shared by the photo wall and album
        /// taps.
        /// </summary>
        private readonly UserInterface.MainMenuCommands.ShowPhotoWall showPhotoWall;
        /// <summary>
        /// Set on every focus-in to whether a map instance existed; OnSwitchEnded and BlockTLE's
        /// delayed check do nothing while it is false. On the scene-ready path it stays false even
        /// after SuccessfulFocusIn runs.
        /// </summary>
        private bool canFocusIn;
        /// <summary>
        /// Passed to the TLE-pressed metric each time the narrative start runs.
        /// </summary>
        private bool eventCompletedOpenedBefore;
        private CancellationTokenSource cancellationSource;

        /// <summary>
        /// Each of these wrappers reads the singleton's Instance on every access, so code sees the
        /// current instance rather than one cached at construction, and a read can be null when the
        /// singleton is absent.
        /// </summary>
        private Game.Scripts.Events.EventManager eventManager
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get => Game.Scripts.Events.EventManager.Instance;
        }

        private Game.SideProgress.SideProgressNarrative spn
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get => Game.SideProgress.SideProgressNarrative.Instance;
        }

        private Game.SideProgress.SideProgressManager spm
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get => Game.SideProgress.SideProgressManager.Instance;
        }

        private Game.Components.CampaignMap.Map map
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get => Game.Components.CampaignMap.Map.Instance;
        }

        private Game.Online.EasyOnlineComponent easyOnline
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get => Game.Online.EasyOnline.Instance;
        }

        private Game.SideProgress.BattlePass.BattlePassDataProvider battlePassData
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get => Game.SideProgress.BattlePass.BattlePassDataProvider.Instance;
        }

        public EventMain EventMain { get; set; }

        public bool HeaderShown { get; private set; }

        public UserInterface.MovieClips.IEventMainHeaderUpdater CreateHeaderUpdater()
        {
            return new UserInterface.MovieClips.EventMainHeaderForSideprogress { header = EventMain.header };
        }

        /// <summary>
        /// Init drops the constructed object; it stays reachable through the handlers that the
        /// constructor and OnAddedToStage attach to events.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static void Init(EventMain eventMain)
        {
            new EventMainForSideprogress(eventMain);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private EventMainForSideprogress(EventMain eventMain)
        {
            this.EventMain = eventMain;
            HeaderShown = false;
            eventCompletedOpenedBefore = false;
            showPhotoWall = new MainMenuCommands.ShowPhotoWall();
            // When a map switch begins, cancels the token source if one is set and reruns BlockTLE
            // for whatever map is current at that moment.
            RedirectionMaker.OnMapSwitchStarting += (x) => { cancellationSource?.Cancel(); BlockTLE(map); };
            ((IEventMainController)this).OnAddedToStage(EventMain.I2Page, null);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        void IEventMainController.OnAddedToStage(object sender, EventArgs e)
        {
            // Detaches every handler that SuccessfulFocusIn or an earlier call attached, so
            // repeated stage additions and later focus-ins don't stack duplicate subscriptions.
            EventMain.EnterFrame -= EventMain_EnterFrame;
            map.Switched -= OnSwitchEnded;
            BattlePass.Redirects -= HandleBattlePassRedirection;
            EventMain.I2TLE.TouchTap -= BtnStart_TouchTap;
            EventMain.I2Change.TouchTap -= BtnHome_TouchTap;
            EventMain.I2PhotowalBtn.ClickTap -= BtnPhotoWall_TouchTap;
            PhotoWall.PhotoWallNotifier.OnRedirection -= HandlePhotoWallRedirection;
            EasyOnline.OnConnectionStatusChanged -= EasyOnline_OnConnectionStatusChanged;
            // Rewinds the banner to its first frame and stops it; SuccessfulFocusIn later moves it
            // to frame 1.
            this.EventMain.I2Banner.Gotoptr(0);
            this.EventMain.I2Banner.Playing = false;

            SetRedirections();
            // Removing before adding keeps a single popup subscription however often this runs.
            map.PopupManager.PopupShown -= HandleOutOfLivesRedirection;
            map.PopupManager.PopupShown += HandleOutOfLivesRedirection;
            // Paired with the removal in OnRemovedFromStage.
            spn.DisplayedChanged += BlockTLE;
            EasyOnline.OnConnectionStatusChanged += EasyOnline_OnConnectionStatusChanged;
            UpdateUI(map);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private void EasyOnline_OnConnectionStatusChanged(EasyOnlineComponent.EConnectionStatus obj)
        {
            SetRedirections();
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        void IEventMainController.OnRemovedFromStage(object sender, EventArgs e)
        {
            spn.DisplayedChanged -= BlockTLE;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        void IEventMainController.OnFocusIn(ViewsStackActionArgs<Menu> actionArgs, Action<ViewsStackActionArgs<Menu>> baseCallback)
        {
            // The base focus handling runs first, before any map check.
            baseCallback(actionArgs);

            canFocusIn = map != null;
            if (canFocusIn)
            {
                SuccessfulFocusIn();
            }
            else
            {
                // Without a map the hero stays hidden until the scene is ready; the local handler
                // refreshes the hero costume, runs the normal focus-in and then unsubscribes
                // itself so it fires once.
                this.EventMain.I2Hero.Visible = false;
                void updateOnSceneReady()
                {
                    EventMain.I2Hero.SetFresh(PlayerCostume.Instance.GetCurrentCostume());
                    SuccessfulFocusIn();
                    map.SceneReady -= updateOnSceneReady;
                }

                map.SceneReady += updateOnSceneReady;
                MapSceneSwitcher.Instance.ClosePreloader();
            }
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private void SuccessfulFocusIn()
        {
            EventMain.I2Hero.Visible = true;

            // These subscriptions are undone at the start of OnAddedToStage.
            EventMain.EnterFrame += EventMain_EnterFrame;
            EventMain.I2TLE.TouchTap += BtnStart_TouchTap;
            EventMain.I2Change.TouchTap += BtnHome_TouchTap;
            EventMain.I2PhotowalBtn.ClickTap += BtnPhotoWall_TouchTap;
            PhotoWall.PhotoWallNotifier.OnRedirection += HandlePhotoWallRedirection;

            EventMain.I2Banner.Gotoptr(1);

            map.Switched += OnSwitchEnded;
            BattlePass.Redirects += HandleBattlePassRedirection;

            ForceStartNarrative(map);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private void ForceStartNarrative(Game.Components.CampaignMap.Map map)
        {
            // Shared entry for focus-in, map switch end and the start button.
            var redirection = new EventMain.TLERedirection(map, showTitlePage: true);
            HandleTLERedirection(redirection);
        }

        /// <summary>
        /// Reacts to a successful map switch.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private void OnSwitchEnded(MapSwitchingEventArgs obj)
        {
            // Ignored when the last focus-in found no map; otherwise refreshes the TLE enabled
            // state and restarts the narrative for the new map.
            if (canFocusIn)
            {
                SetRedirections();

                ForceStartNarrative(map);
            }
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        void UpdateUI(Game.Components.CampaignMap.Map map)
        {
            // Registers the screen as the side-progress manager's shown, active panel; skipped
            // when no map is passed, but the start button is still refreshed.
            if (map != null)
            {
                spm.PanelShown = true;
                spm.Panel = EventMain;

                spm.StageActivePanel = EventMain;
            }

            UpdateStartButtonVisibility();
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        void UpdateStartButtonVisibility()
        {
            // Without a scrolling system the TLE button is hidden and the start-TLE button shown.
            if (map.ScrollingSystem != null)
            {
                CampaignSideProgressWithId camp;

                if (map.ScrollingSystem.ActiveChunkIndex == map.ScrollingSystem.ActiveChunkIndex)
                {
                    // The side-progress chunk at the active index decides: the TLE button shows
                    // only when that chunk has at least one narrative, so an empty narratives
                    // array hides it.
                    camp = spm.CurrentChunks[map.ScrollingSystem.ActiveChunkIndex];
                    EventMain.I2TLE.Visible = camp.narratives.Length > 0;
                }
                else
                {
                    camp = map.SideprogressInfo.StartedChunk;
                    EventMain.I2TLE.Visible = map.ScrollingSystem.ActiveChunkIndex > camp.chunkIndex;
                }
            }
            else
            {
                EventMain.I2TLE.Visible = false;
            }
            // The two start buttons are kept in opposition, so exactly one of them is visible.
            EventMain.I2StartTLE.Visible = !EventMain.I2TLE.Visible;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        void UpdatePhotoWallVisibility()
        {
            while (EventMain.I2MainBg.MovieClip.parent.ContentLoader.ContentLoaded == false)
                Thread.Sleep(0);
            EventMain.I2MainBg.Visible = false;

            // The counter is looked up by id; if the clip has no such text field the count is left
            // unchanged.
            var textObj = (EventMain.I2MainBg.MovieClip.ChildById("txPhotowalItemsCnt") as Textfield);
            if (textObj != null)
            {
                var eventBox = Game.Scripts.Events.EventManager.Instance.GetEventBox();
                uint total = 0,
                    collected = 0;
                // Sums counts over every item of every box entry; for example items at 3 of 5 and
                // 1 of 2 give collected 4 and total 7, passed in that order to the localized
                // string.
                foreach (var p in eventBox.BoxContent.Values)
                {
                    foreach (var q in p.List)
                    {
                        total += q.Item.TotalCount;
                        collected += q.Item.CollectedCount;
                    }
                }
                textObj.Text =  Pixies.LocalizationManager.CommonInstance.GetValue( GameConstants.Key.LOC_SP_BATTLE_PASS_OBJECTIVE_COMPLETED_PARAMETRIZED_CURRENT_MAX, collected, total );
            }
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        void SetRedirections()
        {
            var redirections = NarrativeProccessBridge.Instance.PendingRedirections;
            // Exact type comparison: only redirections whose runtime type is
            // NarrativePostTitleRedirection count, not subclasses.
            bool requiresInternet = redirections.Any(r => r.GetType() == typeof(NarrativePostTitleRedirection));
            bool hasInternet = Game.Online.EasyOnline.Instance.IsConnected;

            // Disabled only when such a redirection is pending and the client is offline; with no
            // pending post-title redirection it stays enabled even offline.
            this.EventMain.I2TLE.Enabled = !requiresInternet || hasInternet;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        async void HandleTLERedirection(EventMain.TLERedirection redirection)
        {
            // As an async void method nothing awaits it, so failures from closing screens, opening
            // the map scene or displaying the chapter are caught and logged here rather than
            // escaping.
            try
            {
                Metrics.UI.Screen.StartScreen.Instance.TlePressed(eventCompletedOpenedBefore);

                // The map scene is opened whether or not closing succeeded; the chapter is shown
                // only if all screens closed and the narrative has initialised.
                var screenClosed = await PresentationController.Instance.CloseAllScreensAsync();
                await MapSceneSwitcher.Instance.Open();
                if (screenClosed)
                {
                    if (!(SideProgressNarrative.Instance.HasInitialised)) { return; }
                    SideProgressNarrative.Instance.DisplayChapter();
                }
            }
            catch (Exception ex)
            {
                Log.Error($"{ex.Message}\n{ex.StackTrace}");
            }
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        void HandleNoInternet(Game.Components.CampaignMap.Map m)
        {
            // Records the blocked start with the no-internet reason before showing the popup.
            Metrics.UI.Screen.StartScreen.Instance.TleBlocked(Metrics.UI.Screen.TleBlockedReason.NO_INTERNET);
            m.PopupManager.ShowNoConnectionInternetPopup();
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public void TryContinueStory(Game.Components.CampaignMap.Map m)
        {
            m.PopupManager.ShowNoConnectionInternetPopup();
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        async void ShowEndSceneAsync()
        {
            var screenClosed = await PresentationController.Instance.CloseAllScreensAsync();
            if (screenClosed)
            {
                SideProgressNarrative.Instance.DisplayChapter();
            }
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        void BtnHome_TouchTap(object sender, TouchEventArgs touchEvent)
        {   
            // Navigation is not awaited, so the metrics below are logged as soon as the move
            // starts.
            MapNavigationHelper.MoveToEventScreenAsync(GameConstants.CAMPAIGN_MAP_PATH, GameConstants.PointMap.PRIVATE_ISLAND, true, true);

            Metrics.UI.Screen.StartScreen.Instance.IslandPressed();
            Metrics.UI.Screen.Event.Island.Instance.OpenIslandFromEvent();
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        void BtnPhotoWall_TouchTap(object sender, TouchEventArgs touchEvent)
        {
            // Opens the photo wall with a no-op configuration; the album variant adds a post-check
            // that refreshes the collected-item counter.
            showPhotoWall.Perform(m => { });
            Metrics.UI.Screen.StartScreen.Instance.PhotobookPressed();
            Metrics.UI.Screen.Event.PhotoWall.Instance.FromPhotowallPressed();
        }
        [MethodImpl(MethodImplOptions.NoInlining)]
        void BtnInfo_TouchTap(object sender, TouchEventArgs touchEvent)
        {
        }
        [MethodImpl(MethodImplOptions.NoInlining)]
        void BtnAlbum_TouchTap(object sender, TouchEventArgs touchEvent)
        {
            showPhotoWall.Perform(m => m.AddPostChecks( () => {  UpdatePhotoWallVisibility(); } ));
            Metrics.UI.Screen.StartScreen.Instance.PhotobookPressed();
            Metrics.UI.Screen.Event.PhotoWall.Instance.FromEventProgressPressed();
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private async void HandleBattlePassRedirection(BattlePass.Redirection obj)
        {
            Metrics.UI.Screen.StartScreen.Instance.ObjectivePressed();
            // Screens are closed, the map scene opened and the event scene loaded in sequence
            // regardless of the close result; the battle pass chapter is shown only if closing
            // succeeded.
            var screenClosed = await PresentationController.Instance.CloseAllScreensAsync();

            await MapSceneSwitcher.Instance.Open();
            await MapNavigationHelper.MoveToEventScreenAsync("Prefabs/Scenes/EventSceneLayout", "EventSceneLayout", true, true);
            if (screenClosed)
            {
                SideProgressNarrative.Instance.DisplayBattlePassChapter();
            }
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public void BlockTLE(Game.Components.CampaignMap.Map m)
        {
            // Schedules the check on the main coroutine under a key built from the map's type and
            // returns at once; the work is the local async function below.
            CoroutineExecutionHelper.ExecuteOnMainCoroutine($"BlockTLE{m.GetType()}", instanceHierarchy => DelayedAfterRedirectionsCheck());
            return;
            async Task DelayedAfterRedirectionsCheck()
            {
                var cps = PresentationController.Instance;
                // First waits, on a thread-pool task, until the presentation controller reports no
                // narrative UI elements.
                await Task.Run(() => cps.WaitForListAction(a => a.NarrativeUIElementsCount < 1));

                // Then polls up to 10 times, 50 ms apart (about half a second), for the screen to
                // be created and focus-in to have found a map.
                for (int i = 0; i < 10; i++)
                {
                    if (!(this is null) && this.EventMain.Created && canFocusIn)
                    {
                        break;
                    }

                    await Task.Delay(50);
                }

                // Gives up if still not ready, or if the current map is no longer the one this
                // check was started for.
                if (this is null || !this.EventMain.Created || !canFocusIn || m != map)
                {
                    return;
                }

                var cps_inner = PresentationController.Instance;
                var isNarrativeDisplaying = SideProgressNarrative.Instance.IsDisplaying;
                var isPopupDisplaying = map.PopupManager.IsAnyDisplaying || m.PopupManager.IsAnyDisplaying;

                // TLE is visible while the narrative is displaying or a side-progress hint is
                // showing, and enabled only when no screen is active and no popup is open.
                this.EventMain.I2TLE.Visible = isNarrativeDisplaying || m.PanelHintManager.IsHintShowing(Game.Components.CampaignMap.MapInfoStack.HintCategory.SIDE_PROGRESS);
                var canShowTLE = !cps_inner.AnyScreenActive && !isPopupDisplaying;
                this.EventMain.I2TLE.Enabled = canShowTLE;
            }
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        async void HandleOutOfLivesRedirection(OutOfLives.Redirection obj)
        {
            void impl(Game.Components.CampaignMap.Map m)
            {
                // Requests event currencies with an empty callback, so the result is not used
                // here.
                void cb(Game.Management.GeneralManager.KeyValueType kvt, Game.Management.GeneralManager.ResultMessage result) { }
                Game.Management.GeneralManager.Instance.GeneralAction(
                    Game.Management.GeneralManager.ActionType.GET_EVENT_CURRENCIES,
                    cb,
                    "");
                // Moves to the narrative map with the lives screen requested, then clears the
                // application's loading flag and sets the transition state to In.
                MapNavigationHelper.MoveToCMap(
                    NarrativeProccessBridge.Instance.NARRATIVE_MAP_LINK,
                    null,
                    showLivesScreen: true);
                Metrics.UI.Screen.StartScreen.Instance.LivesPopupPressed();

                var game = Ixtarex.Manhattan.Application.Instance as Ixtarex.Manhattan.Application;
                game.LoadingResources = false;
                game.TransitionState = Game.EGameTransitionState.In;
            }

            // The local impl runs only after screens are closed and the map scene is open, and it
            // receives the map current at that point.
            await PresentationController.Instance.CloseAllScreensAsync();
            await MapSceneSwitcher.Instance.Open();

            impl(map);
        }
        #region Event Handlers

        [MethodImpl(MethodImplOptions.NoInlining)]
        private void HandlePhotoWallRedirection(PhotoWall.PhotoWallRedirection redirection)
        {
            // Redirections not aimed at the TLE are ignored.
            if (redirection.ToTLE)
            {
                var r = new EventMain.TLERedirection(redirection.Map, showTitlePage: true);
                HandleTLERedirection(r);
            }
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        void BtnStart_TouchTap(object sender, TouchEventArgs touchEvent)
        {
            ForceStartNarrative(map);
            Metrics.UI.Screen.StartScreen.Instance.StartCampaignPressed();
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        void EventMain_EnterFrame(object sender, EventArgs e)
        {
            // Reads the property once so the null check, the created check and the removal all use
            // the same screen.
            var eventMainBackup = EventMain;
            if (eventMainBackup == null || !eventMainBackup.Created) return;

            // The handler removes itself from the stage's enter-frame list before doing any work.
            eventMainBackup.Stage.RemoveEnterFrame(EventMain_EnterFrame);

            try
            {
                // Queues the red envelope and photo wall hints under their categories, then
                // re-registers the panel and refreshes the start button.
                void putInStack(Game.Components.CampaignMap.Map m)
                {
                    m.PanelHintManager.PutInHintStack(
                        new UI.Event.RedEnvelopeHint(),
                        Game.Components.CampaignMap.MapInfoStack.HintCategory.PHOTO_WALL_TOP);
                    m.PanelHintManager.PutInHintStack(
                        new UI.Event.PhotoWallHint(),
                        Game.Components.CampaignMap.MapInfoStack.HintCategory.PHOTO_WALL);

                    UpdateUI(m);
                }

                // This local map shadows the property; with no map instance nothing is queued.
                var map = Game.Components.CampaignMap.Map.Instance;
                if (map == null)
                {
                    return;
                }

                putInStack(map);
            }
            catch (Exception error)
            {
                // Errors from hint setup are logged at info level and not rethrown.
                Log.Info(error.ToString());
            }
        }

        #endregion
    }
}
