using System;
using System.Collections;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Linq;
using System.Linq.Expressions;
using System.Threading.Tasks;
using Game.Components;
using Game.Components.CampaignMap;
using Game.DataTables;
using Game.Inventories;
using Game.Levels;
using Game.Rewards;
using Game.Scripts;
using Game.Scripts.Events;
using Game.Store;
using Game.Tutorials;
using Ixtarex.CaptainPlanet;
using Ixtarex.Collections;
using Ixtarex.Engine;
using Ixtarex.Engine.UI.Animation;
using Ixtarex.Engine.UI.Controls;
using Ixtarex.Engine.UI.Diagnostics;
using Ixtarex.Logs;
using Ixtarex.Engine.UI.Flash.Display;
using Ixtarex.Engine.UI.Flash.Events;
using Ixtarex.Engine.UI.Flash.Text;
using static Ixtarex.Engine.World;
using Ixtarex.VSS;
using Newtonsoft.Json;
using UserInterface.Components;
using UserInterface.MovieClips;
using UserInterface.Redirections;
using UserInterface.Screens;
using UserInterface.Utils;
using Manhattan;
using Events = Game.Scripts.Events;
using Game.SocialEvents.ConcreteEvents;

namespace UserInterface
{
    public partial class Root : MovieClip, IMenusStackOwner
    {
        public const float outline = 16;
        public const float CloseButtonDistance = 42.0f;
        public const float GreenButtonDistance = 228.0f;
        
        public const string kTransitionConstantName = "transitionCover";
        public const string kFlyerName = "flyerIcon";
        private const string kFadeCoverName = "fadeOutCover";
        
        public static IReadOnlyList<QuantifiedReward> winStreakEventPreviousBoosters;
        private UserInterface.Redirections.Redirection currentRedirection;
        public readonly UIInputBlocker InputBlocker;
        private Textfield fpsCounter;
        private Sprite fadeCover;
        private Func<float> fadeAlpha;
        public IconCurrencies IconDisplay;
        
        private int numChildrenNoThrow;
        private GameObject uiComponentsRoot;
        private static bool showSafeArea;
        
        public static Root Instance { get; private set; }
        public static int topNotchSize { get; private set; } 
        public static int bottomNotchSize { get; private set; } 
        
        public AudioGlobalActorComponent AudioGlobalActor { get; }
        public GameLogic GameLogic { get; }
        public Inventory Inventory { get; }
        public Level Level { get; }
        public LocalizationComponent Localization { get; }
        public RewardFacade RewardFacade { get; }
        public StoreManager StoreManager { get; }
        public TutorialManager TutorialManager { get; }
        public MenuStack MenuStack { get; } = new MenuStack();

        public bool isInTransitionCover;
        public bool IsEventMenuRedirectionNeeded;
        public Redirection Redirection { set => currentRedirection = value; }
        public GameObject UIComponents => uiComponentsRoot;

        [Debug("Diagnostics")]
        public static bool ShowFpsCounter
        {
            set => TouchHandler.Instance.TapAction(1);
        }
        
        public Root()
        {
            Instance = this;

            uiComponentsRoot = GameObject.Create(UIComponentFactory.Instance, base.Stage);
            uiComponentsRoot.userData = this;
            
            AudioGlobalActor = uiComponentsRoot.GetComponent<AudioGlobalActorComponent>();
            GameLogic = uiComponentsRoot.GetComponent<GameLogic>();
            GameLogic.EnableLuaScripting();
            Inventory = uiComponentsRoot.GetComponent<Inventory>();
            Level = uiComponentsRoot.GetComponent<Level>();
            Localization = uiComponentsRoot.GetComponent<LocalizationComponent>();
            RewardFacade = uiComponentsRoot.GetComponent<RewardFacade>();
            StoreManager = uiComponentsRoot.GetComponent<StoreManager>();
            TutorialManager = uiComponentsRoot.GetComponent<TutorialManager>();
            
            #if UNITY_ANDROID && !UNITY_EDITOR
            Display display = Display.GetMain();
            topNotchSize = display.GetTopNotchSize();
            bottomNotchSize = display.GetBottomNotchSize();
            #endif

#if UNITY_EDITOR || UNITY_STANDALONE_WIN
            var blackBar = new Rectangle();
            blackBar.lineStyle(0, ColorConstants.Black);
            blackBar.beginFill(ColorConstants.Black);
            blackBar.drawRect(-Application.StageWidth, -140, Application.StageWidth * 2 + 400, 140);
            blackBar.drawRect(-Application.StageWidth, 990, Application.StageWidth * 2 + 400, 140);
            blackBar.endFill();
            addChild(blackBar);

            uiComponentsRoot.AddComponent<TestStoreController>();
#endif

            AddedToStage += Root_AddedToStage;

            fpsCounter = new Textfield();
            fpsCounter.TextColor = 0xFFFFFF;
            PositionFPSCounter();
        }


        private void PositionFPSCounter()
        {
            fpsCounter.x = outline;
            fpsCounter.y = topNotchSize + outline;
        }

        internal void ToggleFpsCounter()
        {
            if (fpsCounter.Parent == this)
                removeChild(fpsCounter);
            else
                addChild(fpsCounter);
        }

        internal void UpdateSafeArea()
        {
            var safeArea = getChildByName(SafeArea.kSafeAreaName);
            if (safeArea == null && showSafeArea)
                addChild(new SafeArea { name = SafeArea.kSafeAreaName });
            else if (safeArea != null)
                safeArea.visible = showSafeArea;
        }

        public void PushPopup(UIMenu popup)
        {
            var redirection = currentRedirection as PopUpRedirection;
            if (redirection != null && redirection.popup.name == popup.name)
            {
                RedirectionManager.Instance.Next();
            }
            else
            {
                popup.isLoadingPopup = false;
            }
            
            MenuStack.Push(popup);
            TouchHandler.Instance.enabled = false;
        }
        
        //This should ONLY be used by crashlogs!
        public void RemovePopup(UIMenu popup)
        {
            MenuStack.Remove(popup);
            TouchHandler.Instance.enabled = false;
        }

        public void PopToSplash(bool hideButtons = true)
        {
            var splash = MenuStack.PeekMenu() as Splash;
            
            if (hideButtons)
                splash?.EnableButtonsVisibility(false);

            MenuStack.PopToRoot();
            if (Game.Shared.IsCallstackSizeOneOrLess() && currentRedirection == null)
            {
                RedirectionManager.Instance.Redirect(recurring: false, performTransition: false);
            }
        }

        private static void UpdateFpsCounter(object sender, System.EventArgs e)
        {
            Log.Info($"Total: {GC.GetTotalMemory(true)} bytes");
        }

        public void ShowFloatingText(Vector2 stagePos, string text)
        {
            var floatingText = new FloatingText();
            floatingText.Init(stagePos, text);
            addChild(floatingText);
        }

        public void FadeBegin(NarrativeFadeBeginEventArgs fadeBeginArgs)
        {
            fadeCover = new Sprite(ColorConstants.Black);
            fadeCover.name = kFadeCoverName;
            fadeCover.width = Stage.StageWidth;
            fadeCover.height = Stage.StageHeight;
            fadeCover.alpha = 0.0f;

            int index = GetChildIndex(MenuStack.Top);
            addChildAt(fadeCover, index + 1);
            
            float buttonChances = 0.0f;
            float backButtonDistance = 200f;
            
            if (GameLogic.IsInChapterPlay())
            {
                if (Settings.Player.ShouldUseGreenButton(fadeBeginArgs.ToFile))
                {
                    buttonChances = 1.0f;
                    backButtonDistance = 400f;
                }

                Level.RequestButtonGreenChances(buttonChances);
                                
                int listenerId = EventManager.Instance.AddListener<NarrativeTransitionEventArgs>(NarrativeTransition);
                fadeBeginArgs.AddListenerId(listenerId);
            }
            if(fadeBeginArgs.AreButtonsUnlocked)
            {
                IconDisplay.Update();
                IconDisplay.visible = true;
                float xPos = -(Stage.StageWidth - Root.GreenButtonDistance) + backButtonDistance;
                IconDisplay.x = xPos;
            }
            
            HudElement button = Level.GetGreenButton();
            for (int i = 0; i < button.container.numChildren; i++)
            {
                DisplayObject child = button.container.getChildAt(i);
                if (child is Textfield)
                {
                    child.visible = false;
                }
            }
            
            TweenCancellationToken tweenCancellationToken = fadeBeginArgs.TweenCancellationToken;
            Tween tween = new Tween(fadeCover, 1.0f, new TweenProperties(new { alpha = 1.0f }));
            fadeCover.addTween(tween, 0.0f).whenComplete(() =>
            {
                if (tweenCancellationToken.HasBeenInvoked)
                {
                    return;
                }
                fadeBeginArgs.MarkCompleted();
            });
        }

        public void FadeEnd(NarrativeFadeEndEventArgs fadeEndArgs)
        {
            TweenCancellationToken tweenCancellationToken = fadeEndArgs.TweenCancellationToken;
            Tween tween = new Tween(fadeCover, 0.7f, new TweenProperties(new { alpha = 0.0f }));
            fadeCover.addTween(tween, 0.0f).whenComplete(() =>
            {
                if (tweenCancellationToken.HasBeenInvoked)
                {
                    return;
                }
                
                fadeCover.FadeOut(0.0f, 0.0f, 0.5f);
                fadeEndArgs.MarkCompleted();
            });
            
            if (GameLogic.IsInChapterPlay())
            {
                Level.RequestButtonGreenChances(0.0f);
            }
        }
        
        public void HideTransitionCover()
        {
            isInTransitionCover = false;
            
            var transitionCover = getChildByName("transitionCover") as MovieClip;
            transitionCover.DispatchEvent(new Event(MovieClip.FINISHED));
        }
        
        private void NarrativeTransition(NarrativeTransitionEventArgs args)
        {
            if (args.TopPanelDepth > 4)
            {
                return;
            }
            
            this.MenuStack.Pop();
        }

        private void UpdateFade(object sender, System.EventArgs args)
        {
            fadeAlpha();
        }

        private void Root_AddedToStage(object sender, System.EventArgs e)
        {
            RegisterMenus();
            Action a = SubscribeGameEvents;
            EventManager.Instance.FireEvent(new ActionEventArgs(a));

            MenuStack.StackChanged += MenuStackChanged;
            BackKeyHandler.Instance.Add(BackKeyReleased);
            AssetManager.Instance.ReloadFonts();

            Stage.StageResized += StageResized;
        }

        private void OnLoadedScene(object sender, LoadingEventArgs args)
        {
            Game.Shared.Instance.transform.SetPositionAndRotation(new Vector3(0.0f, 0.0f, 0.0f), Quaternion.Identity);
            Helpers.UnloadResourcesAndCollectGarbage();
            Helpers.UnloadGameAssets();
        }

        private void QueryStarted(ReactEventArgs obj)
        {
            var queryStartedEventArgs = obj as QueryStartedEventArgs;
            if (queryStartedEventArgs is null)
            {
                return;
            }

            bool overrides = !queryStartedEventArgs.IsNonBlocking &&
                             queryStartedEventArgs.InputAccess.OverridesDirectTouchAccess();
            if (overrides)
            {
                numChildrenNoThrow--;
            }

            TouchHandler.Instance.enabled = false;
        }

        private void QueryEnded(ReactEventArgs obj)
        {
            var queryEndedEventArgs = obj as QueryEndedEventArgs;
            if (queryEndedEventArgs is null)
            {
                return;
            }

            System.Diagnostics.Debug.Assert(numChildren > 0);
            System.Diagnostics.Debug.Assert(numChildrenNoThrow > 0);
            numChildrenNoThrow++;

            var popup = this.MenuStack.PeekMenu() as UIMenu;
            TouchHandler.Instance.enabled = popup == null || queryEndedEventArgs.Accept.Yes();
        }

        private void SceneLoading(object sender, SceneLoadEventArgs args)
        {
            try
            {
                StageResized(null, null);
            }
            catch (Exception)
            {
                // StageResized might fail to fit within the stage bounds if we resize the window during loading
            }

            TouchHandler.Instance.SetEnabledForAllMenus(false);
        }

        private void SceneLoaded(object sender, SceneLoadEventArgs args)
        {
            IconDisplay.Update(/*isInChapterPlay:*/args.LoadEventType == LoadEventType.LEVEL);
            TouchHandler.Instance.enabled = true;

            AudioGlobalActor.audioReferencePoint.Origin = args.EndStateGameObject;
            PositionFPSCounter();
        }

        private void PlaySound(Map map)
        {
            AudioDevice.Instance.PlaySFX($"MapToRewards/MapToRewardsEnter/map_{map.Definition.MapName}/{map.Definition.MapName}");
        }

        private async void Root_OnIapRefreshed(bool isRefreshed)
        {
           var newData = new List<QuantifiedReward>();
           await CollectChinaSubscriptionReward(WinStreakEvent.EIapToMonitor.STORE_CHINA_COLLABORATION_SPRING, newData);
           await CollectChinaSubscriptionReward(WinStreakEvent.EIapToMonitor.STORE_CHINA_COLLABORATION_AUTUMN, newData);

           await CollectChinaSubscriptionReward(WinStreakEvent.EIapToMonitor.STORE_CHINA_MONTHLY_PASS_1, newData);
           await CollectChinaSubscriptionReward(WinStreakEvent.EIapToMonitor.STORE_CHINA_MONTHLY_PASS_2, newData);
           
           winStreakEventPreviousBoosters = newData;
        }

        [Debug("UI")]
        public static bool ShowSafeArea
        {
            set
            {
                showSafeArea = value;
                TouchHandler.Instance.TapAction(8);
            }
        }

        private void BackKeyReleased()
        {
            var menu = MenuStack.PeekMenu() as UIMenu;
            menu?.ProcessBackKey();
            if (active)
            {
                Events.EventManager.Instance.FireEvent(new Events.BackButtonPressedEventArgs());
            }
        }

        private void StageResized(object sender, System.EventArgs e)
        {
            HandleOrientationChange();
            UpdateIconDisplayPosition();
            PositionFPSCounter();
            
            var arrows = GetChildByName(nameof(CoroutineIndicatorControl));
            if (arrows.visible)
            {
                arrows.dispatchEvent(new Event(MovieClip.FINISHED));
                EventManager.Instance.UnsubscribeCoroutine(CoroutineIndicatorControl.currentCoroutineId);
            }

            if (GameLogic.Level.IsLastLevelOfMap())
            {
                width = Stage.StageWidth;
                height = Stage.StageHeight;
            }
        }

        private void Root_RemovedFromStage(object sender, System.EventArgs e)
        {
            BackKeyHandler.Instance.Remove(BackKeyReleased);

            Stage.StageResized -= StageResized;
        }

        private void MenuStackChanged(object sender, MenuEventArgs e)
        {
            var menu = e.Item;
            if (menu is null)
            {
                return;
            }

            if (e.Type == MenuEvent.FocusIn)
            {
                int backgroundMenuDepth = this.GetChildIndex(menu);
                int depth;
                if (name == "body")
                {
                    depth = backgroundMenuDepth;
                }
                else
                {
                    depth = backgroundMenuDepth + 1;
                } 

                if (depth != this.numChildren)
                {
                    var child = this.getChildAt(depth);
                    if (child is Menu)
                    {
                        var action = Utils.StackPreviewChanged.ChangeVisibility;
                        var payload = new Utils.StackPreviewChanged(wasShown: e.Type == MenuEvent.FocusIn);
                        child.trySendMessageTo(
                            "OnStackPreviewChanged",
                            action,
                            payload,
                            sendOption: SendMessageExOptions.DontRequireReceiver);
                    }
                }
            }
            var action2 = UIAction.UpdateMenu;
            var payload2 = new UpdateMenuPayload(reason: e.Type == MenuEvent.FocusIn ? UpdateMenuReason.VISIBLE : UpdateMenuReason.TOP);
            menu.trySendMessageTo("OnUpdateMenu", action2, payload2, sendOption: SendMessageExOptions.DontRequireReceiver);
        }

        private void SubscribeGameEvents()
        {
            var eventManager = Events.EventManager.Instance;
            eventManager.AddListener<Events.TLE.TLELevelEndFlowStartedEventArgs>(OnTLELevelEndFlowStarted);
            eventManager.AddListener<Events.OutOfMovesEventArgs>(ShowMovePurchasePopup);
            eventManager.AddListener<Events.WonGameEventArgs>(ShowWinScene);
            eventManager.AddListener<Events.AnnouncementEventArgs>(e => this.UI_ShowAnnouncementPopup(e.Message));
            eventManager.AddListener<Events.CompensationEventArgs>(e =>
            {
                this.UI_ShowCompensationPopup(e.Reward, e.Message);
            });
            eventManager.AddListener<Events.MaintenanceEventArgs>(e => this.UI_ShowOKPopup(e.Message, "", null, false));
            eventManager.AddListener<Events.BoosterReminderEventArgs>(ReloadLevel);
            eventManager.AddListener<Events.LevelLoadedEventArgs>(_ => Helpers.StopSmartAssistButtonTweenThenExecute(LevelLoaded));
            eventManager.AddListener<Events.LostGameEventArgs>(ShowLevelFailedScreen);
            eventManager.AddListener<Events.GameRestartEventArgs>(GameRestart);
            eventManager.AddListener<Events.HammerTimeEventArgs>(_ => this.UI_HammerTime());
            eventManager.AddListener<Events.ColumnClearerTimeEventArgs>(_ => this.UI_ColumnClearerTime());
            eventManager.AddListener<Events.RowClearerTimeEventArgs>(_ => this.UI_RowClearerTime());
            eventManager.AddListener<Events.QuitGameClickedEventArgs>(_ => UI_ShowQuitGamePopup());
            eventManager.AddListener<Events.ConnectivityLostEventArgs>(_ => HandleNoInternet(new TaskCompletionSource<bool>()));
            eventManager.AddListener<Events.DLCRequestEventArgs>(e => ShowDLCPopup(e.NonDownloadedInstallations));
            eventManager.AddListener<Events.MoneyStoreRequestEventArgs>(e => UI_ShowIAP(e.Completion, e.LackedAmount));
            eventManager.AddListener<LevelFinishedEventArgs>(ShowLoseScene);
            eventManager.AddListener<RestartInventoryUIEventArgs>((args) =>
            {
                IconDisplay.UpdateDisplayedValues(args.LockIsLost, args.IsInChapterPlay);
            });
            eventManager.AddListener<ShowStarterPackPopupEventArgs>((args) =>
            {
                ShowOSEMenu("ii_offer_oferor");
            });
            eventManager.AddListener<ShowSeasonPassPopupEventArgs>((args) =>
            {
                ShowOSEMenu("ii_seasonpass_offer");
            });
            eventManager.AddListener<ShowTimeLimitedPopupEventArgs>((args) =>
            {
                ShowOSEMenu("ii_bundle_offer_infinite");
            });
            eventManager.AddListener<CheckBundleMenuEventArgs>((args) =>
            {
                if (!IsMenuInTheStack("ii_bundle_menu") && DirectorsLoungeUtils.HaveBundleFreeReward() && !DirectorsLoungeUtils.HasUserSeenThePopup())
                    MenuStack.Push("ii_bundle_menu", new BundleMenuRedirection());
            });
        }

        /// <summary>
        /// Pushes the menu registered under the key.
        /// </summary>
        private void ShowOSEMenu(string key)
        {
            MenuStack.Push(key);
        }

        /// <summary>
        /// Whether a menu pushed under the key (or named so) is in the stack.
        /// </summary>
        private bool IsMenuInTheStack(string key)
        {
            return MenuStack.Any(menu => menu.Name == key);
        }

        private void UnsubscribeGameEvents()
        {
            var eventManager = Events.EventManager.Instance;
            eventManager.RemoveListener<Events.TLE.TLELevelEndFlowStartedEventArgs>(OnTLELevelEndFlowStarted);
            eventManager.RemoveListener<Events.OutOfMovesEventArgs>(ShowMovePurchasePopup);
            eventManager.RemoveListener<Events.WonGameEventArgs>(ShowWinScene);
            eventManager.RemoveListener<Events.BoosterReminderEventArgs>(ReloadLevel);
            eventManager.RemoveListener<Events.LostGameEventArgs>(ShowLevelFailedScreen);
            eventManager.RemoveListener<Events.GameRestartEventArgs>(GameRestart);
            eventManager.RemoveListener<Events.HammerTimeEventArgs>(e => this.UI_HammerTime());
        }
        
        private void OnTLELevelEndFlowStarted()
        {
            SetLevelFailedPopup("ii_gameover_tleunlocked", false);
            LevelCompletedPopup();
        }

        private async void ShowMovePurchasePopup(Events.OutOfMovesEventArgs args)
        {
            var characterData = CharacterData.GetInstance(GameLogic.Level.Definition.Characters.First());
            if (GameLogic.isInLevelMap)
            {
                if (characterData.JsonName == GameLogic.Level.Definition.Characters.First() && characterData.Type.ToUpper() == "FREE")
                {
                    //The character is free, don't show the Out Of Moves screen. The level will have no characters on it, then fail
                    return;
                }

                var movesGoal = GameObject.FindWithTag("MovesGoal");  
                this.UI_ShowOutOfMovesPopup(characterData, movesGoal);
            }
            else
            {
                this.UI_ShowOutOfMovesPopup(characterData);
            }
        }
        
        private void ShowLevelFailedScreen()
        {
            Level level = GameLogic.Level;
            if (!level.HasActiveCharacters)
            {
                return;
            }
            
            HideTransitionCover();
            StopComponentsExecutingOnExit();
            var levelFailedMenu = new LevelFailedRedirection();
            MenuStack.Push(MenuNames.LevelFailed, levelFailedMenu);
        }

        private void LevelLoaded()
        {
            var ev = Dependencies.EventManager.Instance;
            var genericEventArgs = new Events.LevelLoadedEventArgs();
            ev.FireEvent(genericEventArgs);
        }
        
        internal async void GameRestart(Events.GameRestartEventArgs args)
        {
            //remove popup, show splash, update coins display 
            args.DialogFollowUpResult.SetResult(true);
            
            bool isPopupOnTop = !(MenuStack.PeekMenu() is UIScreen);
            if (isPopupOnTop && args.IsInChapterPlay == false)
            {
                MenuStack.PopUntilScreenMenu();
            }

            if (!(MenuStack.PeekMenu() is Splash))
            {
                PopToSplash();
                Splash splash = await GetFirstActiveSplashScreen(); // once all assets are loaded we can show the splash UI
                splash.ShowUI();
                splash.SetLoading(value: true);
                await splash.HandleLoginFlow();
                await Screens.Splash.OperationFlow();
                splash.SetLoading(value: false);
            }

            var eventManager = Events.EventManager.Instance;
            eventManager.FireEvent(new Events.CurrencyEventArgs(Events.CurrencyType.ENERGY));
            eventManager.FireEvent(new Events.CurrencyEventArgs(Events.CurrencyType.SOFT_CURRENCY));
            eventManager.FireEvent(new Events.CurrencyEventArgs(Events.CurrencyType.HARD_CURRENCY));
        }

        private void StopComponentsExecutingOnExit()
        {
            foreach (var component in uiComponentsRoot.GetComponents<Game.Scripts.Coroutine>())
            {
                if (component.ExecuteInEditMode)
                {
                    component.enabled = false;
                    component.Stop();
                }
            }
            
            foreach (var component in uiComponentsRoot.GetComponents<Game.Scripts.DelayedComponent>())
            {
                if (component.ExecuteInEditMode)
                {
                    component.Cancel();
                }
            }
        }

        private void LevelCompletedPopup()
        {
            MenuStack.Push("ii_level_won_menu");
        }

        /// <summary>
        /// The splash screen of the stack, the lowest first.
        /// </summary>
        private Task<Splash> GetFirstActiveSplashScreen()
        {
            return Task.FromResult(MenuStack.OfType<Splash>().FirstOrDefault());
        }

        private void ShowCompensationMenu(List<QuantifiedReward> rewards, string message)
        {
            PushPopup(new Compensation(rewards, string.Empty, message));
        }

        private void ShowPostFinalLevel()
        {
            LevelCompletedPopup();
        }

        private void ShowButtonlessPopup(string message)
        {
            var popup = new PopupGeneric();
            popup.SetText(message);
            PushPopup(popup);
        }

        private void ShowConnectingPopup(TaskCompletionSource<bool> completion, string message, bool shouldEnableUIAfterRemove = true, bool enableCloseButton = true)
        {
            bool completitionResult = false;
            var popup = new PopupGeneric(new ShowPopupSettings { ShouldEnableUIAfterRemove = shouldEnableUIAfterRemove });
            void ActiveCleaner() 
            {
                popup.name = null;
                completion.SetResult(completitionResult);
            }
            popup.SetIncrementalLoadingText(
                message, 
                ActiveCleaner,
                errorAction: () =>
                {
                    this.removeChild(popup);
                    System.Diagnostics.Debug.Assert(popup.Parent == null);
                    var stackItem = MenuStack.top;
                    if (!(stackItem is null) && popup == stackItem.menu)
                    {
                        MenuStack.TryRemoveMenu(popup.name);
                    }

                    completitionResult = false;
                    ActiveCleaner();
                },
                enableCloseButton);
            
            PushPopup(popup);
        }

        private void ShowTransactionFailed(TaskCompletionSource<bool> completion, string message, string errorCode)
        {
            bool completitionResult = true;
            var popup = new PopupGeneric();
            ConsoleText cConsoleText = GetCustomizedError(errorCode);
            if(cConsoleText != null)
            {
                string title = cConsoleText.text;
                string msg = cConsoleText.msgValid;
                popup.SetText(title, msg);
            }
            else
            {
                popup.SetText(message);
            }
            void ActiveCleaner()
            {
                popup.name = null;
                completion.SetResult(completitionResult);
            }
            popup.SetActionBtn(ActiveCleaner);
            PushPopup(popup);
        }
        
        private void ShowGenericError(TaskCompletionSource<bool> completion, string message)
        {
            bool completitionResult = false;
            var popup = new PopupGeneric();
            popup.SetText(message);
            void ActiveCleaner()
            {
                popup.name = null;
                completion.SetResult(completitionResult);
            }
            popup.SetCoinsActionBtn(ActiveCleaner);
            PushPopup(popup);
        }

        private void ShowYesNoPopup(TaskCompletionSource<bool> completion, string message)
        {
            bool completitionResult = false;
            var popup = new PopupGeneric();
            popup.SetText(message);

            void ActiveCleaner()
            {
                popup.OnTouch -= OnPopupTouchNo;
                popup.OnTouch -= OnPopupTouchYes;
                popup.name = null;
                completion.SetResult(completitionResult);
            }

            void OnPopupTouchNo(object sender, TouchEventArgs touchEvent)
            {
                PopupGeneric touchedPopup = touchEvent.CurrentTarget as PopupGeneric;
                if (touchedPopup.btnNO.name.Equals(touchEvent.tappedObject.name) 
                    || (touchedPopup.btnClose != null && touchedPopup.btnClose.name.Equals(touchEvent.tappedObject.name))) 
                {
                    completitionResult = false;
                    ActiveCleaner();
                }
            }

            void OnPopupTouchYes(object sender, TouchEventArgs touchEvent)
            {
                PopupGeneric touchedPopup = touchEvent.CurrentTarget as PopupGeneric;
                if (touchedPopup.btnOK.name.Equals(touchEvent.tappedObject.name)) 
                {
                    completitionResult = true;
                    ActiveCleaner();
                }
            }
            
            popup.OnTouch += OnPopupTouchNo;
            popup.OnTouch += OnPopupTouchYes;
            
            popup.SetOkCancelActionBtn(ActiveCleaner);
            PushPopup(popup);
        }

        private void ShowOKPopup(TaskCompletionSource<bool> completion, string message, bool accBackKey = true, string labelOverride = null, bool hideButton = false)
        {
            bool completitionResult = true;
            var popup = new PopupGeneric();
            popup.SetText(message);
            void ActiveCleaner()
            {
                popup.name = null;
                completion.SetResult(completitionResult);
            }
            if (string.IsNullOrWhiteSpace(labelOverride))
                popup.SetActionBtn(ActiveCleaner);
            else
                popup.SetActionBtnWithNewLabel(ActiveCleaner, labelOverride);
            if (hideButton)
                popup.ShowCloseButton(false);
            PushPopup(popup);
        }
        
        public void UI_ShowOKPopup(string message, string labelOverride, TaskCompletionSource<bool> completion, bool hideButton)
        {
            ShowOKPopup(completion ?? new TaskCompletionSource<bool>(), message, labelOverride: labelOverride, hideButton: hideButton);
        }

        private void ShowRetryPopup(TaskCompletionSource<bool> completion, string message, bool accBackKey = true)
        {
            bool completitionResult = true;
            var popup = new PopupGeneric();
            popup.SetText(message);

            void ActiveCleaner() 
            {
                popup.OnTouch -= OnPopupTouchYes;
                popup.OnTouch -= OnPopupTouchClose;
                
                if(popup.name == "popupGeneric")
                {
                    popup.name = null;
                    completion.SetResult(completitionResult);
                }
            }
            
            void OnPopupTouchYes(object sender, TouchEventArgs touchEvent)
            {
                PopupGeneric touchedPopup = touchEvent.CurrentTarget as PopupGeneric;
                if (touchedPopup.btnOK.name.Equals(touchEvent.tappedObject.name)) 
                {
                    ActiveCleaner();
                }
            }
            
            void OnPopupTouchClose(object sender, TouchEventArgs touchEvent)
            {
                PopupGeneric touchedPopup = touchEvent.CurrentTarget as PopupGeneric;
                if (touchedPopup.btnClose.name.Equals(touchEvent.tappedObject.name)) 
                {
                    completitionResult = false;
                    ActiveCleaner();
                }
            }

            popup.OnTouch += OnPopupTouchYes;
            popup.OnTouch += OnPopupTouchClose;
            popup.SetAccBtnBackKey(accBackKey);
            popup.SetRetryActionBtn(ActiveCleaner);
            PushPopup(popup);
        }
        
        public void UI_ShowAnnouncementPopup(string message)
        {
            PopupGeneric popup = new PopupGeneric();
            if (popup != null)
                popup.SetText(Localization.GetTextLocalizedValueForKey("UI_ANNOUNCEMENT_TITLE"), message, Utils.Settings.ShowPopupPasswordOkBtn);
            PushPopup(popup);
        }

        public void UI_ShowCompensationPopup(List<QuantifiedReward> rewards, string message)
        {
            ShowCompensationMenu(rewards, message);
        }

        private void UI_ShowQuitGamePopup()
        {
            App.Instance.transform.UpdateWorldMatrix();
            App.Instance.transform.UpdateTransformHierarchy();
            MenuStack.Push(name, "ii_app_popup", this);
            var popup = MenuStack.PeekMenu() as UIMenu;
            if (popup == null)
            {
                return;
            }

            var window = new StringMap<string>
            {
                {"title_name", Localization.GetTextLocalizedValueForKey("UI_QUIT_GAME_TITLE")},
                {"description", Localization.GetTextLocalizedValueForKey("UI_QUIT_GAME_DESC")},
                {
                    "button_yes", Localization.GetTextLocalizedValueForKey("UI_YES")
                },
                {
                    "button_no", Localization.GetTextLocalizedValueForKey("UI_CANCEL")
                }
            };
            popup.SendMessageEx(UIAction.PopulateForm, 
                                UI_action.OfTable(window),
                                SendMessageExOptions.DontRequireReceiver);

            var completition = Dependencies.EventManager.Instance.WaitFor<UI.YesPopupArgs>();
            async Task<bool> YesTask()
            {
                await completition;
                Application.Destroy();
                return true;
            }
            YesTask();

            var completition2 = Dependencies.EventManager.Instance.WaitFor<UI.CancelPopupArgs>();
            async Task<bool> CancelTask()
            {
                await completition2;
                MenuStack.PopUntilMenu("ii_app_popup", notFound: (top, id, self) => false);
                return true;
            }
            CancelTask();
        }
        
        private void ShowDLCPopup(IEnumerable<Installation> installations)
        {
            var dlcPopup = new PopupGeneric();
            var resourceIds = installations.SelectMany(i => i.ResourceIDs);
            dlcPopup.SetDLCText(resourceIds);
            dlcPopup.OnTouch += (sender, evt) =>
            {
                PopupGeneric popup = evt.CurrentTarget as PopupGeneric;
                
                if(popup.btnOK.name.Equals(evt.tappedObject.name)) 
                {
                    string strText = "";
                    
                    Installation install = installations.First();
                    
                    int resourceIDPreInstall;
                    int.TryParse(install.ResourceIDs[0], out resourceIDPreInstall);
                    if (resourceIDPreInstall == 1)
                        NotificationCenter.instance.postNotification("PREINSTALL_BEGIN");
                    
                    install.Completed += (completedSender, completedArgs) =>
                    {
                        PopupGeneric dlcDonePopup = new PopupGeneric();
                        strText = "DOWNLOAD COMPLETE!";
                        dlcDonePopup.SetDLCText(null, strText);
                        PushPopup(dlcDonePopup);
                        
                        StackRedirection.RedirectToBeatable(StackRedirection.MapOrChapter.Both);
                        RedirectionManager.Instance.Redirect(true, true);
                    };
                    
                    install.Failed += (failedSender, failedArgs) =>
                    {
                         ShowConnectivityDownloadPopup();
                    };
                    install.Resume();
                }
            };

            PushPopup(dlcPopup);
        }

        private async void UI_ShowIAP(TaskCompletionSource<bool> completion, long missingAmount)
        {
            bool shouldReturnCoinsInsufficient = false;
            TaskCompletionSource<bool> isPopupClosedSource = new TaskCompletionSource<bool>();
            void PopupClosed()
            {
                PopupGeneric popupGeneric = MenuStack.PeekMenu() as PopupGeneric;
                isPopupClosedSource.TrySetResult(!(popupGeneric != null && popupGeneric.name == "popupGeneric"));
            }
            
            EventManager.Instance.AddListener<BackButtonPressedEventArgs>(PopupClosed);
            
            void OnGotoStoreClicked() 
            {
                EventManager.Instance.RemoveListener<BackButtonPressedEventArgs>(PopupClosed);
                completion.SetResult(true);
            }

            void OnCoinsActionBtnClicked()
            {
                EventManager.Instance.RemoveListener<BackButtonPressedEventArgs>(PopupClosed);
                completion.SetResult(false);
            }
            
            Tween btnTweenYes = null;
            Tween btnTweenCoins = null;
            Tween btnTweenNo = null;
            
            const string popupNameKey = "item_amount_popup";
            MenuStack.Push(name, popupNameKey, this);
           
            var popup = MenuStack.PeekMenu() as UIMenu;
            if (popup == null)
            {
                EventManager.Instance.RemoveListener<BackButtonPressedEventArgs>(PopupClosed);
                return;
            }

            var dict = new StringMap<string>();
            dict.Add("label_name", "UI_CURRENCY_NOT_ENOUGH_DESC_NEW");
            int maxLength = !GameLogic.isInLevelMap 
                ? Constants.HardCurrency.MaximumTransactionCoins 
                : Constants.Currencies.MaximumTransactionPurchases;
            dict.Add("max_amount", maxLength.ToString());

            dict.Add("label_data", "UI_OPT_COINS_03");

            string amountText = missingAmount.ToString();
            string finalString = Localization.GetTextLocalizedValueForKey( "UI_CURRENCY_NOT_ENOUGH_DESC_NEW", null, 
                    new Text((missingAmount / 1000.0f).ToString("0.00")), new Text((missingAmount).ToString()), 
                    new Text(amountText), new Text(GameLogic.isInLevelMap ? Constants.HardCurrency.MaximumTransactionCoins.ToString() : Constants.Currencies.MaximumTransactionPurchases.ToString()));
            
            dict.Add("label_name", finalString);
            
            popup.SendMessageEx(action: UIAction.PopulateForm, 
                                arg: UI_action.OfTable(dict),
                                sendOption: SendMessageExOptions.DontRequireReceiver);

            popup.SendMessageEx(action: UIAction.SetupButton, 
                                arg: UI_action.MakeZoomable(id: "label_data", tween: ref btnTweenCoins, value: 1.5f));
            popup.SendMessageEx(action: UIAction.SetupButton, 
                                arg: UI_action.MakeZoomable(id: "button_yes", tween: ref btnTweenYes));
            popup.SendMessageEx(action: UIAction.SetupButton, 
                                arg: UI_action.MakeZoomable(id: "button_no", tween: ref btnTweenNo));

            Root.Instance.GameLogic.StartCoroutine(popup.name, btnTweenCoins);
            Root.Instance.GameLogic.StartCoroutine(popup.name, btnTweenYes);
            Root.Instance.GameLogic.StartCoroutine(popup.name, btnTweenNo);

            async Task OnCoinsActionBtnTask()
            {
                await EventManager.Instance.WaitFor<PopupCoinsClicked>();
                OnCoinsActionBtnClicked();
            }

            async Task OnGotoStoreTask()
            {
                await EventManager.Instance.WaitFor<PopupYesClicked>();
                OnGotoStoreClicked();
            }

            OnGotoStoreTask();
            OnCoinsActionBtnTask();

            // Stop popup from being stuck when removing it through a crashlog
            if (await isPopupClosedSource.Task)
            {
                completion.TrySetResult(shouldReturnCoinsInsufficient);
            }
        }
        
        private async void HandleNoInternet(TaskCompletionSource<bool> source)
        {
            System.Diagnostics.Debug.Assert(source is object);
            
            while (Check.ConnectivityStatus() == "Not connected")
            {
                var waiting = new TaskCompletionSource<bool>();
                
                void OnRefreshClicked()
                {
                    waiting.SetResult(true);
                }

                var popup = new PopupGeneric();
                popup.SetWifiText();
                popup.SetRetryActionBtn(OnRefreshClicked);
                PushPopup(popup);
                
                await waiting.Task;
            }
            
            source.SetResult(true);
        }

        private void UI_HammerTime()
        {
            var level = GameLogic.Level;
            var token = level.HammerTimeCoolDownCycle.detectCycles();
            Action cleaner = () =>
            {
                level.HammerTimeCoolDownCycle.cancelCycles(token);
            };
            
            var popup = new PopupGeneric();
            if (popup != null)
            {
                popup.SetRetryActionBtn(cleaner);
            }
            PushPopup(popup);
        }

        private void UI_ColumnClearerTime()
        {
            var level = GameLogic.Level;
            var token = level.ColumnClearerTimeCoolDownCycle.detectCycles();
            Action cleaner = () =>
            {
                level.ColumnClearerTimeCoolDownCycle.cancelCycles(token);
            };
            
            var popup = new PopupGeneric();
            if (popup != null)
            {
                popup.SetRetryActionBtn(cleaner);
            }
            PushPopup(popup);
        }

        private void UI_RowClearerTime()
        {
            var level = GameLogic.Level;
            var token = level.RowClearerTimeCoolDownCycle.detectCycles();
            Action cleaner = () =>
            {
                level.RowClearerTimeCoolDownCycle.cancelCycles(token);
            };
            var popup = new PopupGeneric();
            if (popup != null)
            {
                popup.SetRetryActionBtn(cleaner);
            }
            PushPopup(popup);
        }

        private void ShowWinScene(object sender, LevelFinishedEventArgs args)
        {
            var eventManager = EventManager.Instance;

            var gamePauseEventArgs = new Events.GamePauseEventArgs();
            eventManager.FireEvent(gamePauseEventArgs);

            LevelCompletedPopup();
            if(LevelProgress.IsFtueActiveWithoutSeenRewards())
            {
                new LevelProgressCoinsRedirection();
                RedirectionManager.Instance.Next();
                LevelProgress.IsFtueActive = false;
            }
        }

        private void ShowLoseScene(object sender, LevelFinishedEventArgs args)
        {
            if(LevelProgress.IsFtueActiveWithoutSeenRewards())
            {
                new LevelProgressCoinsRedirection();
                RedirectionManager.Instance.Next();
                LevelProgress.IsFtueActive = false;
            }
        }
        
        private async void ReloadLevel(BoosterReminderEventArgs boosterReminderEventArgs)
        {
            var isPlayingOnChinaTestServers = GameLogic
                                                       .Configuration.IsPlayingOnChinaTestServers;
            var listeners = EventManager.Instance; // get them now because after the await the Instance is reset to null
            
            var startArgs = new EventPlayStartEventArgs(level: Pigeoneer.Instance.CurrentLevel,
                                                        entryPoint: LevelStartEntryPoint.TEST_RERUN,
                                                        replaysFrom: isPlayingOnChinaTestServers
                                                                     ? Game.CampaignMap.LevelObjectU.EContentVersion.CONTENT_V_CN
                                                                     : Game.CampaignMap.LevelObjectU.EContentVersion.CONTENT_V_GL);
            listeners.FireEvent(startArgs);
            Task handler = ReloadLevelTask(startArgs, boosterReminderEventArgs);

            var eventArgs = new GenericEventArgs();
            listeners.FireEvent(eventArgs);
            await handler;

            // We don't know what the state of popups will be after awaiting, we must clean up to ensure
            // that the level restarts
            MenuStack.PopUntilScreenMenu();
        }
        
        public void ShowCannotGoBack()
        {
            if (GameLogic.isInLevelMap)
            {
                return;
            }

            var popup = new PopupGeneric();
            popup.SetBackKeyPrevention();
            PushPopup(popup);
        }

        private void Instance_AppFocusLost()
        {
            GameData.Instance.SaveGameData();
            Settings.Instance.SaveSettings();
        }

        private void Instance_AudioDeviceChanged()
        {
            // Forget the audio device instance
            AudioDevice.deviceInstance = null;
        }

        private void RegisterMenus()
        {
            MenuStack.Register("ii_level_failed_menu", getChildByName("LevelFailedMenu"));
            MenuStack.RegisterProvider("ii_level_failed_menu", () => new LevelFailed());
            MenuStack.Register("ii_level_failed_menu_zombie", getChildByName("LevelFailedMenuZombie"));
            MenuStack.RegisterProvider("ii_level_failed_infinite_menu", () => new LevelFailedInifinite());
            MenuStack.Register("ii_level_won_menu", getChildByName("LevelWonMenu"));
            MenuStack.RegisterProvider("ii_level_won_menu", () => new LevelWon());
            MenuStack.Register("ii_level_won_menu_chapter_1", getChildByName("LevelWonMenuChapterOne"));
            MenuStack.RegisterProvider("ii_level_won_menu_chapter_1", () => new LevelWonOne());
            MenuStack.Register("ii_level_won_menu_zombie", getChildByName("LevelWonMenuZombie"));
            MenuStack.Register("ii_level_won_menu_chapter_3", getChildByName("LevelWonMenuChapterThree"));
            MenuStack.RegisterProvider("ii_level_won_menu_chapter_3", () => new LevelWonThree());
            MenuStack.Register("ii_level_won_menu_chapter_1_zombie", getChildByName("LevelWonMenuChapterOneZombie"));
            MenuStack.RegisterProvider("ii_level_won_menu_chapter_1_zombie", () => new LevelWonOne());
            MenuStack.Register("ii_level_won_menu_chapter_3_zombie", getChildByName("LevelWonMenuChapterThreeZombie"));
            MenuStack.RegisterProvider("ii_level_won_menu_chapter_3_zombie", () => new LevelWonThree());
            MenuStack.Register("ii_level_won_menu_chapter_2_zombie", getChildByName("LevelWonMenuChapterTwoZombie"));
            MenuStack.RegisterProvider("ii_level_won_menu_chapter_2_zombie", () => new LevelWonTwo());
            MenuStack.Register("ii_level_won_menu_chapter_4_zombie", getChildByName("LevelWonMenuChapterFourZombie"));
            MenuStack.RegisterProvider("ii_level_won_menu_chapter_4_zombie", () => new LevelWonFour());
            MenuStack.Register("ii_level_won_menu_chapter_5_zombie", getChildByName("LevelWonMenuChapterFiveZombie"));
            MenuStack.RegisterProvider("ii_level_won_menu_chapter_5_zombie", () => new LevelWonFive());
            MenuStack.Register("ii_level_won_menu_chapter_6_zombie", getChildByName("LevelWonMenuChapterSixZombie"));
            MenuStack.RegisterProvider("ii_level_won_menu_chapter_6_zombie", () => new LevelWonSix());
            MenuStack.Register("ii_level_won_menu_chapter_7_zombie", getChildByName("LevelWonMenuChapterSevenZombie"));
            MenuStack.RegisterProvider("ii_level_won_menu_chapter_7_zombie", () => new LevelWonSeven());
            MenuStack.Register("ii_level_won_menu_chapter_8_zombie", getChildByName("LevelWonMenuChapterEightZombie"));
            MenuStack.RegisterProvider("ii_level_won_menu_chapter_8_zombie", () => new LevelWonEight());
            MenuStack.Register("ii_level_won_menu_chapter_9_zombie", getChildByName("LevelWonMenuChapterNineZombie"));
            MenuStack.RegisterProvider("ii_level_won_menu_chapter_9_zombie", () => new LevelWonNine());
            MenuStack.Register("ii_level_won_menu_chapter_10_zombie", getChildByName("LevelWonMenuChapterTenZombie"));
            MenuStack.RegisterProvider("ii_level_won_menu_chapter_10_zombie", () => new LevelWonTen());
            MenuStack.Register("ii_level_won_menu_chapter_12_zombie", getChildByName("LevelWonMenuChapterTwelveZombie"));
            MenuStack.RegisterProvider("ii_level_won_menu_chapter_12_zombie", () => new LevelWonTwelve());
            MenuStack.Register("LevelFailedCampaign", getChildByName("LevelFailedCampaign"));
            MenuStack.RegisterProvider("LevelFailedCampaign", () => new LevelFailedCampaign());
            MenuStack.Register("ii_star_collected", getChildByName("StarBonusUnlock"));
            MenuStack.Register("ii_star_collected_2", getChildByName("ResultScreenPopupSet"));
            MenuStack.Register("ii_star_collected_generic", getChildByName("StarBonusUnlockGeneric"));
            MenuStack.Register("ii_inventory_won", getChildByName("Inventory_Won"));
            MenuStack.RegisterProvider("ii_inventory_won", () => new CardCollected());
            MenuStack.Register("ii_inventory_campaignwon", getChildByName("CampaignPointsScreen"));
            MenuStack.RegisterProvider("ii_inventory_campaignwon", () => new CampaignPointsScreen());
            MenuStack.Register("ii_card_upgrade", getChildByName("Card_Upgrade"));
            MenuStack.RegisterProvider("ii_card_upgrade", () => new CardUpgraded());
            MenuStack.Register("ii_card_upgrade_none", getChildByName("Card_Upgrade_NoWG"));
            MenuStack.RegisterProvider("ii_card_upgrade_none", () => new CardUpgradedNone());
            MenuStack.Register("ii_map_reward_next", getChildByName("Map_Reward"));
            MenuStack.Register("ii_map_reward_new", getChildByName("Map_Reward_1012"));
            MenuStack.RegisterProvider("ii_map_reward_new", () => new CampaignRewardContinue1012());
            MenuStack.Register("ii_map_reward_reset", getChildByName("Map_Reset"));
            MenuStack.RegisterProvider("ii_map_reward_reset", () => new CampaignRewardReset());
            MenuStack.Register("ii_gameover", getChildByName("GameOver"));
            MenuStack.RegisterProvider("ii_gameover", () => new OutOfMoves());
            MenuStack.Register("ii_chapter_complete", getChildByName("Campign_Chapter_Complete"));
            MenuStack.RegisterProvider("ii_chapter_complete", () => new ChapterComplete());
            MenuStack.Register("ii_level_extra_moves", getChildByName("OOP_Extra_Moves"));
            MenuStack.RegisterProvider("ii_level_extra_moves", () => new OutOfMovesExtraMoves());
            MenuStack.Register("ii_level_extra_time", getChildByName("OOP_Extra_Time"));
            MenuStack.RegisterProvider("ii_level_extra_time", () => new OutOfMovesExtraTime());
            MenuStack.Register("ii_level_stage_offer", getChildByName("OOP_Nextlevel"));
            MenuStack.RegisterProvider("ii_level_stage_offer", () => new OutOfMovesNextLevel());
            MenuStack.Register("ii_level_end_offer", getChildByName("OOP_Endlevel"));
            MenuStack.RegisterProvider("ii_level_end_offer", () => new OutOfMovesEndLevel());
            MenuStack.Register("ii_level_list_arena_failed_menu", getChildByName("LevelList_Arena_FailedMenu"));
            MenuStack.RegisterProvider("ii_level_list_arena_failed_menu", () => new LevelListArenaFailed());
            MenuStack.Register("ii_level_list_arena_won_menu", getChildByName("LevelList_Arena_WonMenu"));
            MenuStack.RegisterProvider("ii_level_list_arena_won_menu", () => new LevelListArenaWin());
            MenuStack.Register("ii_level_list_campaign_end", getChildByName("LevelList_CampaignEnd"));
            MenuStack.RegisterProvider("ii_level_list_campaign_end", () => new LevelListCampaignEnd());
            MenuStack.Register("ii_win_streak_tier_1", getChildByName("WinStreakTier1"));
            MenuStack.RegisterProvider("ii_win_streak_tier_1", () => new WinStreakPopupTier1());
            MenuStack.Register("ii_win_streak_tier_2", getChildByName("WinStreakTier2"));
            MenuStack.Register("ii_win_streak_tier_3", getChildByName("WinStreakTier3"));
            MenuStack.Register("ii_win_streak_tier_4", getChildByName("WinStreakTier4"));
            MenuStack.Register("ii_win_streak_tier_5", getChildByName("WinStreakTier5"));
            MenuStack.Register("ii_win_streak_tier_break", getChildByName("WinStreakTierBreak"));
            MenuStack.Register("ii_stage_offer", getChildByName("StageOffer"));
            MenuStack.Register("ii_time_limited_stage_offer", getChildByName("TimeLimitedStageOffer"));
            MenuStack.RegisterProvider("ii_time_limited_stage_offer", () => new TimeLimitedStageOfferPopup());
            MenuStack.Register("ii_level_progress_coins_menu", getChildByName("LevelProgressCoinsMenu"));
            MenuStack.Register("ii_level_progress_coins_menu_zombies", getChildByName("LevelProgressCoinsMenuZombie"));
            MenuStack.Register("ii_player_offer_popup", getChildByName("StarterPackOfferPopup"));
            MenuStack.Register("ii_starterpack_offerALT", getChildByName("StarterPackOfferPopupALT"));
            MenuStack.RegisterProvider("ii_starterpack_offerALT", () => new UIStarterPackPopupALT());
            MenuStack.Register("ii_player_offer_popup_infinite", getChildByName("StarterPackOfferPopupInfinite"));
            MenuStack.Register("ii_bundle_offer_discount", getChildByName("ChapterBundleFTUEOfferPopup"));
            MenuStack.RegisterProvider("ii_bundle_offer_discount", () => new ChapterBundleFTUEOfferPopup());
            MenuStack.Register("ii_bundle_offer_free", getChildByName("ChapterBundleOfferFreeRewardsPopup"));
            MenuStack.RegisterProvider("ii_bundle_offer_free", () => new ChapterBundleOfferFreeRewardsPopup());
            MenuStack.Register("ii_bundle_offer_infinite", getChildByName("ChapterBundleOfferInfinitePopup"));
            MenuStack.RegisterProvider("ii_bundle_offer_infinite", () => new ChapterBundleOfferInfinitePopup());
            MenuStack.Register("ii_seasonpass_offer", getChildByName("SeasonPassOfferPopup"));
            MenuStack.Register("ii_offer_oferor", getChildByName("OfferorSet"));
            MenuStack.Register("ii_offer_oferor_progress", getChildByName("OfferorSetProgress"));
            MenuStack.Register("ii_offer_offeror_fixed", getChildByName("OfferorSetFixed"));
            MenuStack.Register("ii_bundle_menu", getChildByName("BundleMenu"));
            MenuStack.Register("ii_offer_free", getChildByName("OfferFreeRewardsPopup"));
            MenuStack.Register("ii_scaling_offer", getChildByName("ScalingOfferPopup"));
            MenuStack.RegisterProvider("ii_scaling_offer", () => new ScalingOfferPopup());
            MenuStack.Register("ii_announcement_menu", getChildByName("AnnouncementMenu"));
            MenuStack.RegisterProvider("ii_announcement_menu", () => new AnnouncementMenu());
            MenuStack.Register("ii_game_menu", getChildByName("GameMenu"));
            MenuStack.RegisterProvider("ii_game_menu", () => new PauseMenu());
            MenuStack.Register("ii_gameover_tleunlocked", getChildByName("GameOver_TLEUnlocked"));
            MenuStack.RegisterProvider("ii_gameover_tleunlocked", () => new GameOverTLEUnlocked());
            MenuStack.Register("ii_tle_challenge_pop_offer", getChildByName("TLE_Challenge_PopOffer"));
            MenuStack.RegisterProvider("ii_tle_challenge_pop_offer", () => new TLEChallengePopOffer());
            MenuStack.Register("ii_loading", getChildByName("LoadingScreen"));
            MenuStack.Register("ii_splash", getChildByName("Splash"));
            MenuStack.RegisterProvider("ii_splash", () => new Splash());
            MenuStack.Register("ii_title", getChildByName("TitleMenu"));
            MenuStack.RegisterProvider("ii_title", () => new TitleMenu());
            MenuStack.Register("ii_main", getChildByName("MainMenu"));
            MenuStack.RegisterProvider("ii_main", () => new MainMenu());
            MenuStack.Register("ii_map_complete", getChildByName("MapCompleted"));
            MenuStack.RegisterProvider("ii_map_complete", () => new MapCompleted());
            MenuStack.Register("ii_map_locked", getChildByName("MapLocked"));
            MenuStack.RegisterProvider("ii_map_locked", () => new MapLocked());
            MenuStack.Register("ii_mispelled_email", getChildByName("Mispelled"));
            MenuStack.RegisterProvider("ii_mispelled_email", () => new MispelledEmail());
            MenuStack.Register("ii_name_pass_recovery", getChildByName("Recover_Email"));
            MenuStack.RegisterProvider("ii_name_pass_recovery", () => new IIPassRecover());
            MenuStack.Register("ii_credits", getChildByName("Credits"));
            MenuStack.RegisterProvider("ii_credits", () => new Credits());
            MenuStack.Register("ii_login_menu", getChildByName("LoginMenu"));
            MenuStack.RegisterProvider("ii_login_menu", () => new LoginMenu());
            MenuStack.Register("ii_create_account", getChildByName("Register_AccountPopup"));
            MenuStack.RegisterProvider("ii_create_account", () => new CreateAccount());
            MenuStack.Register("ii_accept_terms", getChildByName("Register_TermsPopup"));
            MenuStack.Register("ii_account_created", getChildByName("Register_Setup"));
            MenuStack.RegisterProvider("ii_account_created", () => new AccountCreated());
            MenuStack.Register("ii_login_popup", getChildByName("Login_Popup"));
            MenuStack.RegisterProvider("ii_login_popup", () => new LoginPopup());
            MenuStack.Register("ii_loging_error", getChildByName("Login_Error"));
            MenuStack.RegisterProvider("ii_loging_error", () => new LoginError());
            MenuStack.Register("ii_connecting", getChildByName("Login_Loading"));
            MenuStack.RegisterProvider("ii_connecting", () => new Connecting());
            MenuStack.Register("ii_info_item", getChildByName("InfoItem"));
            MenuStack.RegisterProvider("ii_info_item", () => new InfoEntryItem());
            MenuStack.Register("ii_try_again", getChildByName("InfoPopup"));
            MenuStack.RegisterProvider("ii_try_again", () => new TryAgainPopup());
            MenuStack.Register("ii_app_popup", getChildByName("AppPopup"));
            MenuStack.RegisterProvider("ii_app_popup", () => new AppPopup());
            MenuStack.Register("ii_purchase_complete", getChildByName("Store_Complete"));
            MenuStack.Register("ii_completed_purchase_menu", getChildByName("CompletedPurchasePopup"));
            MenuStack.RegisterProvider("ii_completed_purchase_menu", () => new CompletedPurchasePopup());
            MenuStack.Register("ii_attribution_popup", getChildByName("AttributionPopup"));
            MenuStack.RegisterProvider("ii_attribution_popup", () => new AttributionPopup());
            MenuStack.Register("ii_enercheck", getChildByName("Enercheck"));
            MenuStack.RegisterProvider("ii_enercheck", () => new Enercheck());
            MenuStack.Register("ii_align_character", getChildByName("HospitalOptionsPopup"));
            MenuStack.RegisterProvider("ii_align_character", () => new HospitalOptionsPopup());
            MenuStack.Register("ii_material_showcase", getChildByName("PurchaseComplete"));
            MenuStack.Register("ii_item_amount", getChildByName("PurchaseAmountPopup"));
            MenuStack.RegisterProvider("ii_item_amount", () => new PurchaseAmountPopup());
            MenuStack.Register("ii_item_amount_extra_locks", getChildByName("PurchaseAmountPopupExtraLocks"));
            MenuStack.RegisterProvider("ii_item_amount_extra_locks", () => new PurchaseAmountPopupExtraLocks());
            MenuStack.Register("ii_item_amount_purchases", getChildByName("PurchaseAmountPopupPurchases"));
            MenuStack.RegisterProvider("ii_item_amount_purchases", () => new PurchaseAmountPopupPurchases());
            MenuStack.Register("ii_item_amount_lives", getChildByName("PurchaseAmountPopupLives"));
            MenuStack.RegisterProvider("ii_item_amount_lives", () => new PurchaseAmountPopupLives());
            MenuStack.Register("ii_no_currency", getChildByName("PurchaseBalancePopup"));
            MenuStack.RegisterProvider("ii_no_currency", () => new PurchaseBalancePopup());
            MenuStack.Register("ii_no_currency_exact", getChildByName("PurchaseBalanceExactPopup"));
            MenuStack.RegisterProvider("ii_no_currency_exact", () => new PurchaseBalanceExactPopup());
            MenuStack.Register("ii_sp_store_item_gold", getChildByName("StoreGoldPopup"));
            MenuStack.RegisterProvider("ii_sp_store_item_gold", () => new StoreGoldPopup());
            MenuStack.Register("ii_sp_store_item_platinum", getChildByName("StorePlatinumPopup"));
            MenuStack.RegisterProvider("ii_sp_store_item_platinum", () => new StorePlatinumPopup());
            MenuStack.Register("ii_sp_store_item_3", getChildByName("StoreLimitedEventPopup"));
            MenuStack.RegisterProvider("ii_sp_store_item_3", () => new StoreLimitedEventPopup());
            MenuStack.Register("ii_sp_store_item_4", getChildByName("StoreMonthPassPopup"));
            MenuStack.RegisterProvider("ii_sp_store_item_4", () => new StoreMonthPassPopup());
            MenuStack.Register("ii_sp_store_item_6", getChildByName("StoreStarterPackPopup"));
            MenuStack.RegisterProvider("ii_sp_store_item_6", () => new StoreStarterPackPopup());
            MenuStack.Register("ii_settings_menu", getChildByName("PlayerControllerUI"));
            MenuStack.RegisterProvider("ii_settings_menu", () => new Options());
            MenuStack.Register("ii_data_choice_menu", getChildByName("DataChoiceMenu"));
            MenuStack.RegisterProvider("ii_data_choice_menu", () => new DataCollection());
            MenuStack.Register("ii_campaign_map", getChildByName("Campaign"));
            MenuStack.RegisterProvider("ii_campaign_map", () => new CampaignMap());
            MenuStack.Register("ii_campaign_map_zombie", getChildByName("CampaignZombie"));
            MenuStack.Register("ii_level_start", getChildByName("LevelStart"));
            MenuStack.RegisterProvider("ii_level_start", () => new LevelIntro());
            MenuStack.Register("ii_level_packs", getChildByName("LevelPacks"));
            MenuStack.RegisterProvider("ii_level_packs", () => new LevelPacks());
            MenuStack.Register("ii_servers_updated", getChildByName("ServersUpdated"));
            MenuStack.RegisterProvider("ii_servers_updated", () => new ServersUpdated());
            MenuStack.Register("ii_no_connection", getChildByName("NoConnection"));
            MenuStack.Register("ii_connection_lost", getChildByName("ConnectionLost"));
            MenuStack.RegisterProvider("ii_connection_lost", () => new ConnectionLostPopup());
            MenuStack.Register("ii_boosters_on_screen_element_menu_gold", getChildByName("BoostersOnScreenElementGold")).stackActivityTransparency = 1.0f;
            MenuStack.Register("ii_boosters_on_screen_element_menu_platinum", getChildByName("BoostersOnScreenElementPlatinum")).stackActivityTransparency = 1.0f;
            MenuStack.Register("ii_boosters_purchase_menu", getChildByName("BoostersPurchasePopup"));
            MenuStack.RegisterProvider("ii_boosters_purchase_menu", () => new BoostersPopup());
            MenuStack.Register("ii_booster_reminder_menu", getChildByName("BoostersReminderPopup"));
            MenuStack.RegisterProvider("ii_booster_reminder_menu", () => new BoosterReminder());
            MenuStack.Register("ii_campaign_unlock_chapter", getChildByName("Unlock_Chapter"));
            MenuStack.Register("ii_campaign_cleared_count", getChildByName("Campaign_Cleared_Count"));
            MenuStack.Register("ii_campaign_tile_locked", getChildByName("Campaign_Tile_Locked"));
            MenuStack.RegisterProvider("ii_campaign_tile_locked", () => new CampaignTileLocked());
            MenuStack.Register("ii_campaign_tile_purchase", getChildByName("Campaign_Tile_Purchase"));
            MenuStack.Register("ii_campaign_no_crowns", getChildByName("Campaign_Card_NoCrowns"));
            MenuStack.RegisterProvider("ii_campaign_no_crowns", () => new CampaignCardNoCrowns());
            MenuStack.Register("ii_refresh_error_menu", getChildByName("RefreshError"));
            MenuStack.RegisterProvider("ii_refresh_error_menu", () => new RefreshPopup());
            MenuStack.Register("ii_quit_game_menu", getChildByName("QuitGame"));
            MenuStack.RegisterProvider("ii_quit_game_menu", () => new QuitGame());
            MenuStack.Register("ii_redirect_to_campaign", getChildByName("RedirectToCampaign"));
            MenuStack.Register("ii_celebration", getChildByName("Campaign_Celebration"));
            MenuStack.RegisterProvider("ii_celebration", () => new CampaignLevelCompletedWithoutRewards());
            MenuStack.Register("ii_total_reset", getChildByName("CampaignTileCompletedAlreadyPopup"));
            MenuStack.Register("ii_ccppopup", getChildByName("CCPPopup"));
            
            MenuStack.RegisterCallback("ii_loading", menu =>
            {
                return !Game.LoadUnloadMode.Instance.IsMetadataDonwloaded;
            });
#if UNITY_EDITOR || UNITY_STANDALONE_WIN
            MenuStack.RegisterCallback("ii_title", menu => false);
#endif
            MenuStack.RegisterCallback("ii_connecting", menu => false);
            MenuStack.AddEvent("ii_temple", default, default, OnTempleTouch);
            MenuStack.AddEvent("ii_temple_1010", default, default, OnTempleTouch);
            if(Game.Utils.OfflineModeUtility.IsModified())
            {
                MenuStack.AddEvent("ii_title", default, OnTitleShown);
            }
            else
            {
                MenuStack.AddEvent("ii_title", default, OnLoginScreenShown);
            }
        }

        private void HandlePopupRedirection(string action)
        {
            if (Settings.Player.ShouldRedirectAtBegining)
            {
                RedirectionManager.Instance.Redirect(NarrativeRedirection.MapMap);
                RedirectionManager.Instance.Redirect();
            }
        }

        /// <summary>
        /// The game component of that name anywhere in the application's world, or null.
        /// </summary>
        public static Component GetGameComponent(string name)
        {
            var world = GameApplication.Instance?.World;
            return world?.Root != null && world.Root.TryGetComponentRecursive(name, out var component) ? component : null;
        }

        /// <summary>
        /// The game component of that name when it is a T, or null.
        /// </summary>
        public static T GetGameComponent<T>(string name) where T : class => GetGameComponent(name) as T;
    }
}
