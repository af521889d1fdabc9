/*
 * EventMain is a thin event menu that passes its stage and focus lifecycle to an
 * IEventMainController. EventMainForCollection is one such controller, attached through Init. When
 * added, the controller loads the selected user and sets button visibility from whether an event
 * exists. It fills the header, updates the UI either at once when online or later when the
 * connection becomes ONLINE, and registers button handlers and redirections. It may also show a
 * map that still has rewards. Focus-in runs several checks and then finishes either at once or
 * after a popup from PopUpProvider closes. A per-frame handler keeps the start button's visibility
 * in step and attaches a map-state listener, which can hide start and show a milestone hint badge
 * on the next map transition.
 */
using System;
using System.Linq;
using System.Runtime.CompilerServices;
using System.Threading;
using UserInterface.Components;
using UserInterface.MovieClips;
using UserInterface.Redirections;
using Game;
using Game.Components;
using Game.DataTables;
using Game.SideProgress.BattlePass;
using Game.Scripts.Events;
using Ixtarex.Aspects;
using Ixtarex.Engine.UI.Controls;
using Ixtarex.Engine.UI.Flash.Display;

// ReSharper disable InconsistentNaming

namespace UserInterface.Screens
{
    public class EventMain : UIMenu
    {
        public UIButton btnInfo;
        public UIButton btnCheck;
        public UIButton btnHome;
        public UIButton btnShop;
        public UIButton btnAlbum;
        public UIButton btnPhotoWall;
        public UIButton btnStart;
        public UITimer timer;
        public MovieClip btnOffers;
        public EventMainHeader header;
        public TopbarSlotLife topbarLife;
        public TopbarSlotSC topbarSC;
        /// <summary>
        /// SetController must be called before the menu reaches the stage, because the overrides
        /// below call into this field without a null check.
        /// </summary>
        private IEventMainController controller;

        public override InteractiveObject BackKeyHandler
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
            {
                return btnHome;
            }
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public EventMain(BattlePassType typ)
        {
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public void SetController(IEventMainController controller)
        {
            this.controller = controller;
        }

        /// <summary>
        /// Sealed so that subclasses cannot skip the delegation to the controller.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        protected sealed override void OnAddedToStage(object sender, EventArgs e)
        {
            base.OnAddedToStage(sender, e);
            controller.OnAddedToStage(sender, e);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        protected sealed override void OnRemovedFromStage(object sender, EventArgs e)
        {
            base.OnRemovedFromStage(sender, e);
            controller.OnRemovedFromStage(sender, e);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public sealed override void OnFocusIn(ViewsStackActionArgs<Menu> actionArgs)
        {
            // The base focus-in is passed as a callback, so the controller decides whether it runs
            // and when.
            controller.OnFocusIn(actionArgs, BaseOnFocusIn);
        }

        /// <summary>
        /// Wraps base.OnFocusIn so that code outside this class, which cannot call base here, can
        /// still run the base behaviour through a delegate.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private void BaseOnFocusIn(ViewsStackActionArgs<Menu> args)
        {
            base.OnFocusIn(args);
        }

        public class TLERedirection : Redirection
        {
            public bool ToActiveEvent { set; get; }
            public CampaignDataTable.LocationData TLELocation { set; get; }
            public string characterId { set; get; }

            /// <summary>
            /// Only code in the same assembly can set this; HandleTLERedirection reads it to set
            /// the number of forced stories on the campaign map.
            /// </summary>
            public int NumberOfStoriesToForce { get; internal set;
            }
        }
    }

    public partial class EventMainForCollection : IEventMainController
    {
        /// <summary>
        /// One photo-wall command is built per controller and bound to the menu passed to the
        /// constructor.
        /// </summary>
        readonly UserInterface.MainMenuCommands.ShowPhotoWall showPhotoWall;
        bool canFocusIn;
        /// <summary>
        /// Set when the photo wall is tapped; read by SuccessfulFocusIn and by the per-frame
        /// start-button check.
        /// </summary>
        bool eventCompletedOpenedBefore;
        /// <summary>
        /// Created lazily on the first focus-in and reused by every later focus-in.
        /// </summary>
        CancellationTokenSource cancellationSource;

        /// <summary>
        /// These properties read the singletons again on each access instead of caching them.
        /// </summary>
        Game.Scripts.Events.EventManager eventManager => Game.Singleton.Event_Manager;
        Game.Components.CampaignMap.Map map => Game.Singleton.CampaignMap;
        Game.Online.EasyOnlineComponent easyOnline => Game.Online.EasyOnlineComponent.Instance;

        EventMain _eventMain;
        public EventMain EventMain { private get { return _eventMain; } set { _eventMain = value; } }

        /// <summary>
        /// Reset to false on each stage add and set to true when the timer animator reaches the
        /// "ev_intro_op" state.
        /// </summary>
        bool _headerShown = false;
        public bool HeaderShown {
            get { return _headerShown; }
            private set { _headerShown = value; }
        }
        
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static void Init(EventMain eventMain)
        {
            // Init is the only construction path shown, since the constructor is private, and it
            // wires the new controller into the menu.
            IEventMainController that = new EventMainForCollection(eventMain);
            eventMain.SetController(that);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        EventMainForCollection(EventMain eventMain)
        {
            EventMain = eventMain;
            showPhotoWall = new UserInterface.MainMenuCommands.ShowPhotoWall(eventMain);
        }

        public IEventMainHeaderUpdater CreateHeaderUpdater()
        {
            return new EventMainHeaderForCollection { header = EventMain.header };
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        void IEventMainController.OnAddedToStage(object sender, EventArgs e)
        {
            // Records whether UpdateUI has already run in this add, so the rewards-map branch
            // below does not run it a second time.
            bool eventMainAlreadyUpdated = false;
            HeaderShown = false;
            Game.Global_Variables.User currentUser = GameOptions.GetUser(Game.Global_Variables.Static.g_selected_profile);
            Singleton.g_bUserHasSaveData = true;
            // The selected profile's user becomes the singleton user before any event or map state
            // is read.
            Singleton.SetUser(currentUser);
            Singleton.DebugOptions.ResetPotentialAward();
            bool eventExist = EventExist();

            EventMain.btnInfo.visible = eventExist;
            EventMain.btnShop.visible = eventExist;
            // These three buttons are set once here; the popup path of focus-in later recomputes
            // btnCheck and btnInfo.
            EventMain.btnCheck.visible = eventExist;

            EventMain.header.SetData(Game.Singleton.Event_Manager.GetCurrentEvent());

            EventManager.gaF(GameOptions.User.EventDatabase);

            Game.MainMenu.EpicBossIntroPopUpProcessor.Init();
            // When offline, UpdateUI is postponed until EasyOnline_OnConnectionStatusChanged sees
            // the ONLINE status.
            if (easyOnline.ConnectionStatus != Game.Online.EasyOnlineComponent.EConnectionStatus.ONLINE)
            {
                easyOnline.OnConnectionStatusChanged += EasyOnline_OnConnectionStatusChanged;
            }
            else
            {
                eventMainAlreadyUpdated = true;
                UpdateUI(map);
            }

            UpdatePhotoWallVisibility();
            EventMain.btnStart.TouchTap += BtnStart_TouchTap;
            EventMain.btnHome.TouchTap += BtnHome_TouchTap;
            EventMain.btnPhotoWall.TouchTap += BtnPhotoWall_TouchTap;
            EventMain.EnterFrame += EventMain_EnterFrame;
            EventMain.btnInfo.TouchTap += BtnInfo_TouchTap;
            EventMain.btnAlbum.TouchTap += BtnAlbum_TouchTap;

            SetRedirections();
            // The callback runs when the timer animator reaches the named "ev_intro_op" state and
            // then applies the photo-wall hint badge.
            EventMain.timer.Animator.AddListener_UponSpecificState(delegate(string evType,
            Timeline_PlaybackHandler animator)
            {
                HeaderShown = true;
                ApplyPhotoWallHintBadge();
            }, "ev_intro_op");

            bool havePrevMapRewards = map.HaveRewardsForMap();
            Game.Components.CampaignMap.Map rewardsMap = map;
            // For example, when cell map 1 is rewarded but the current map has no rewards left,
            // the first map from gcE() is used instead; First() throws if that sequence is empty.
            if (map.IsCellMap1Rewarded() && !havePrevMapRewards)
            {
                rewardsMap = map.gcE().First();
            }

            // The chosen map is shown with its focus kept. It refreshes the UI only when the
            // online branch above has not already done so, which happens when UpdateUI was
            // postponed.
            if (rewardsMap.HaveRewardsForMap())
            {
                rewardsMap.KeepFocus = 1;
                rewardsMap.KeepChapterFocus = true;
                rewardsMap.KeepCellFocus = true;
                GameOptions.gaL(GameOptions.GetCurrentProfile());
                rewardsMap.Show(true, true);
                if (!eventMainAlreadyUpdated)
                {
                    UpdateUI(rewardsMap);
                }
            }
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        void EasyOnline_OnConnectionStatusChanged(Game.Online.EasyOnlineComponent.EConnectionStatus obj)
        {
            // The current status is checked rather than the argument, and the handler unsubscribes
            // on the first ONLINE status, so the postponed UpdateUI runs only once.
            if (easyOnline.ConnectionStatus == Game.Online.EasyOnlineComponent.EConnectionStatus.ONLINE) {
                easyOnline.OnConnectionStatusChanged -= EasyOnline_OnConnectionStatusChanged;

                UpdateUI(map);
            }
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        void IEventMainController.OnRemovedFromStage(object sender, EventArgs e)
        {
            // Removes the map listener that EventMain_EnterFrame attaches.
            map.removeListener_TBasedStateChange(OnMapStateChanged);
            EventMain.EnterFrame -= EventMain_EnterFrame;
            EventMain.btnStart.TouchTap -= BtnStart_TouchTap;
            EventMain.btnHome.TouchTap -= BtnHome_TouchTap;
            EventMain.btnPhotoWall.TouchTap -= BtnPhotoWall_TouchTap;
            EventMain.btnInfo.TouchTap -= BtnInfo_TouchTap;
            EventMain.btnAlbum.TouchTap -= BtnAlbum_TouchTap;
            // Runs every time, whether or not OnAddedToStage subscribed the handler.
            easyOnline.OnConnectionStatusChanged -= EasyOnline_OnConnectionStatusChanged;
        }
        
        [MethodImpl(MethodImplOptions.NoInlining)]
        void IEventMainController.OnFocusIn(ViewsStackActionArgs<Menu> actionArgs, System.Action<ViewsStackActionArgs<Menu>> baseCallback)
        {
            // The callback can be null: HandleTLERedirection calls this method with both arguments
            // set to null.
            baseCallback?.Invoke(actionArgs);
            Game.Singleton.DebugOptions._001E = 0;
            UpdatePhotoWallVisibility();
            BattlePassManager.UpdateUnlockMilestonesDataForRedirectionIfNeeded();
            Game.Scripts.Events.EventManager.CheckEventEndingSoon(EventMain.timer);
            PhotoWall.TLE.SmartRedirectionChecking.CheckRedirection();
            MainMenu.PerfectAPerkManager.CheckRedirection();
            int position = map.mapInfo.Position;
            Game.DataTables.CampaignDataTable.LocationData locationData = map.gaJ().LocationAtPosition(position);

            if (cancellationSource == null)
            {
                cancellationSource = new CancellationTokenSource();
            }

            // The popup provider is built from the location at the map's current position and uses
            // the shared cancellation source.
            PopUpProvider popUpProvider = PopUpProvider.ForeLog(locationData, map, cancellationSource);
            Popup popupFromStage = PopUpProvider.PopAfterEvent(popUpProvider);

            // With no popup, focus-in finishes at once; otherwise it finishes only after the popup
            // completes.
            if (popupFromStage == null)
            {
                canFocusIn = true;
                SuccessfulFocusIn();
                return;
            }

            EventMain.StartCoroutineAfter(popupFromStage, delegate()
            {
                canFocusIn = true;
                // After a popup the event may have changed, so the check and info buttons are
                // recomputed before the header deploys.
                EventMain.btnCheck.visible = EventExist();
                EventMain.btnInfo.visible = EventExist();
                EventMain.header.StartDeployAnimation();
                SuccessfulFocusIn();
            });
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        void SuccessfulFocusIn()
        {
            // The hint badge is skipped once the photo wall has been opened while the event's ZK()
            // value was not -1.
            if (!eventCompletedOpenedBefore)
            {
                ApplyPhotoWallHintBadge();
            }

            EventMain.timer.RecalculateDisplay();
            

            UIUtils.JUVibrateEnabled = true;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        void UpdateUI(Game.Components.CampaignMap.Map map)
        {
	        // The parameter hides the map property: affinity data comes from the map passed in,
	        // but event data always comes from eventManager.
	        int currentCharacterAffinityId = map.GetAffinityCharacterId();
            EventMain.header.UpdateAffinityCharacter(currentCharacterAffinityId, map.GetAffinityCharacterName());
            var activeEvent = eventManager.GetCurrentEvent();
            // With an active event only its product is opened when needed; with none, the default
            // event is opened with false.
            if (activeEvent != null)
            {
                eventManager.OpenEventProductIfNeeded();

            }
            else {
                eventManager.OpenDefaultEvent(false);
            }
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        void UpdatePhotoWallVisibility()
        {
            bool pwEnabled = Game.Scripts.Events.Event_Day12.MainMenuController.zu(GameOptions.GetCurrentProfile().EventDatabase);
            showPhotoWall.IsBtnVisible(pwEnabled);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        void SetRedirections()
        {
            // Four redirection handlers are registered on each stage add, each reporting its
            // redirection as Handled after calling the matching method.
            Redirection.iAd(delegate(EventMain.TLERedirection r) {
                HandleTLERedirection(r);
                return Redirection.ERedirection.Handled;
            });

            Redirection.iAd(delegate(BattlePass.Redirection r) {
                HandleBattlePassRedirection(r);
                return Redirection.ERedirection.Handled;
            });

            Redirection.iAd(delegate(OutOfLives.Redirection r) {
                HandleOutOfLivesRedirection(r);
                return Redirection.ERedirection.Handled;
            });

            Redirection.iAd(delegate(PhotoWall.PhotoWallRedirection r) {
                HandlePhotoWallRedirection(r);
                return Redirection.ERedirection.Handled;
            });
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        void HandleTLERedirection(EventMain.TLERedirection redirection)
        {
            // Each redirection handler first calls Redirection.icO with the menu's BackScreen
            // before doing its own work.
            Redirection.icO(EventMain.BackScreen);
            CampaignDataTable.LocationData locationData = null;
            // If the character's location is found, the map moves there and sets the forced-story
            // count. It then goes back and opens EventStoryIntro with -1 as its third argument;
            // otherwise focus-in is run again.
            if (Game.Singleton.CampaignMap.FindLocationDataById(redirection.characterId, ref locationData))
            {
                Game.Singleton.CampaignMap.ChapterAction_ToLocation(locationData, true, delegate()
                {
                    Game.Components.CampaignMap.Map campaignMap = Game.Singleton.CampaignMap;
                    campaignMap.SetForcedStories(redirection.NumberOfStoriesToForce);
                    campaignMap.SetMapInfoHelp2();
                    campaignMap.Back(delegate()
                    {
                        var bStorySelect = redirection.ToActiveEvent;
                        UserInterface.PopUps.EventStoryIntro.Init(locationData, bStorySelect, -1);
                    });
                });
                return;
            }

            ((IEventMainController)this).OnFocusIn(null, null);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        async void HandleBattlePassRedirection(BattlePass.Redirection obj)
        {
            Redirection.icO(EventMain.BackScreen);
            await Popup.gaM.BattlePass(Popup.BattlePassRewardStartPage.EBattlePassRewardType.SEASON);
            // The menu is brought forward only after the awaited battle-pass popup call completes.
            EventMain.Bring();
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        async void HandleOutOfLivesRedirection(OutOfLives.Redirection obj)
        {
            Redirection.icO(EventMain.BackScreen);
            await MainMenuController.zv();
            // Successful_Comp gets focus with a null argument only after MainMenuController.zv()
            // completes.
            Game.Singleton.Successful_Comp.OnFocusIn(null);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        void HandlePhotoWallRedirection(PhotoWall.PhotoWallRedirection redirection)
        {
            Redirection.icO(EventMain.BackScreen);
            // The album for the product is opened only when the redirection asks for it; otherwise
            // the scene photo wall opens with showEvent set.
            if (redirection.shouldOpenAlbumForProduct)
            {
                showPhotoWall.ShowPhotoWallAndAlbumForProduct(redirection.productId, redirection.shouldCheckTutorialLocation);
            }
            else
            {
                showPhotoWall.ShowScenePhotoWall(showEvent: true);
            }
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        void BtnStart_TouchTap(object sender, TouchEventArgs touchEvent)
        {
            HandleNoInternet(map);
            // Mouse input on start is off while the campaign map screen closes and the map is
            // shown, and it is turned back on in the same call.
            EventMain.btnStart.MouseEnabled = false;

            CampaignMapScreenComponent.Singleton.Close();
            map.Show(true, true);

            EventMain.btnStart.MouseEnabled = true;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        void HandleNoInternet(Game.Components.CampaignMap.Map m)
        {
            // The no-internet check runs only on the final cell of map 1 while the tutorial is in
            // one of these two story states.
            if (m.IsFinalCellMap1 && (m.tJ == Game.Components.CampaignMap.Map.ETutState.LAST_BATTLE_STORY || m.tJ == Game.Components.CampaignMap.Map.ETutState.TUT_STORIES))
            {
                Game.Online.NoInternetConnectionChecker.gaU(4, null);
            }
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        void BtnHome_TouchTap(object sender, TouchEventArgs touchEvent)
        {
            // The game is saved before the main-menu scene restarts it.
            GameOptions.SaveGame();
            Game.MainMenu.Scene.Singleton.StartGame();
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        void BtnPhotoWall_TouchTap(object sender, TouchEventArgs touchEvent)
        {
            // True when the event database's ZK() returns anything other than -1.
            eventCompletedOpenedBefore = GameOptions.User.EventDatabase.ZK() != -1;

            EventManager.gaG(GameOptions.GetUser(Game.Global_Variables.Static.g_selected_profile));
            showPhotoWall.ShowPhotoWallWithSharedPhotosConsideration();
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        void BtnInfo_TouchTap(object sender, TouchEventArgs touchEvent)
        {
            IGlobalActions.Get().PlaySFX(UISounds.Popup.Value);
            EventInfo eventInfo = new EventInfo();
            // The event menu is hidden before the info popup is shown.
            EventMain.Hide();
            eventInfo.Show();
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        void BtnAlbum_TouchTap(object sender, TouchEventArgs touchEvent)
        {
            showPhotoWall.ShowPhotoWall(true);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        void StartHideAnimation()
        {
            // Stops the menu's countdown and releases the photo wall's red dots.
            _eventMain.timer.StopTimer();
            showPhotoWall.DisposeRedDots();
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        void EventMain_EnterFrame(object sender, EventArgs e)
        {
            // Evaluated every frame: start stays visible while the photo wall was opened with a
            // completed event or gbu() holds for the event database.
            EventMain.btnStart.visible = eventCompletedOpenedBefore || EventDefinition.gbu(GameOptions.User.EventDatabase);
            map.addListener_TBasedStateChange(OnMapStateChanged);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        void OnMapStateChanged()
        {
            BattlePass.BP_Ev1.Mile_1.MilestoneSC milestoneSC = Game.Singleton.Successful_Comp.GetMilestones()[0];
            // For example, with 5 products in the first milestone, the pass counts as completed
            // when qJ() returns 4.
            bool battlePassCompleted = BattlePass.BP_Ev1.ComponentEvent_Pack_1.gaO().qJ() == milestoneSC.ProductsList().Count - 1;
            // True once the map position reaches the value LBackendIndex returns for the
            // second-to-last entry of j7().
            bool curStoryShowed = map.mapInfo.Position >= ((int)map.mapInfo.LBackendIndex(map.mapInfo.j7().Count - 2));

            // All three groups must hold: milestone data was sent or the second milestone is done;
            // the pass is inactive, completed or levelled up; and the current story was shown.
            if ((BattlePassManager.IsUnlockMilestonesDataSentForRedirection() || Game.Singleton.Successful_Comp.IsSecondMilestoneCompleted())
                && (!BattlePassManager.IsActive() || battlePassCompleted || BattlePassManager.GetUnlockMilestonesRedirection().hasBeenLevelUp)
                && curStoryShowed)
            {
                EventMain.btnStart.visible = false;
                EventMain.header.show_start_button(false);
                // The transition listener is one-shot, because OnMapTransition removes itself
                // after showing the badge.
                map.addListener_STransition(OnMapTransition);
            }
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        void OnMapTransition()
        {
            EventMain.header.ShowMilestoneHintBadge();
            map.removeListener_STransition(OnMapTransition);
        }
    }
}
