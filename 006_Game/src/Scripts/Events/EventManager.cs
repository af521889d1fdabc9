using System;
using System.Collections.Generic;
using Game.Boosters;
using Game.Components.CampaignMap;
using Game.Components.CampaignMap.Locations;
using Game.DataTables;
using Game.Items;
using Game.Online;
using Ixtarex.CaptainPlanet;
using Game.Rewards;
using Ixtarex.Aspects;
using Ixtarex.Engine;
using Ixtarex.Engine.UI.Flash.Display;
using Manhattan;
using Game.Utils;
using Game.Flyer;
using Game.Scripts.PaintArea;
using Game.Scripts.Stages;
using Game.Scripts.TapLogic;
using System.Threading.Tasks;
using System.Threading;
using System.Reactive.Linq;
using Stage = Game.Scripts.Stages.Stage;

namespace Game.Scripts.Events
{
	/// <summary>
	/// Hub of public delegate properties rather than C# events, so any holder can invoke them or
	/// replace them. A plain assignment with "=" drops every handler added before it, and invoking
	/// one that has no handler set throws a NullReferenceException.
	/// </summary>
	public class EventManager : Component
	{
		/// <summary>
		/// Same shape as CharacterUnlockedParameters but a separate type, so neither can be passed
		/// where the other is expected.
		/// </summary>
		public class PoiCharacterUnlockedParameters
		{
			public string NarrativeId { set; get; }
			public string CharacterId { set; get; }
		}

		public class CharacterUnlockedParameters
		{
			public string NarrativeId { set; get; }
			public string CharacterId { set; get; }
		}

		public class FlyerParameters
		{
			public enum FlyerMovementType
			{
				Linear,
				SmoothStep,
				Path
			}
			
			public string TemplateFilename { set; get; }
			public string PathTemplateFilename { set; get; }
			public FlyerPosition StartPosition { set; get; }
			public FlyerPosition TargetPosition { set; get; }
			/// <summary>
			/// Null means no intro position was given.
			/// </summary>
			public Vector3? IntroPosition { set; get; }
			public float FlySpeed { set; get; }
			
			/// <summary>
			/// Flight time overrides speed parameter
			/// </summary>
			public Time FlyDurationOverride { set; get; }
			public Time IntroDelay { set; get; }
			public Time OutroDelay { set; get; }
			
			public FlyerMovementType MovementType { set; get; }
			public EaseHelper EaseHelper { set; get; }
			public bool UseRandomOffsetCurve { set; get; }
			public string SfxAction { set; get; }
			public bool TopLayer { set; get; }
			public bool DisableRotation { set; get; }
			public CreateOptions MoverCreateOptions { set; get; }
			public Action OnComplete { set; get; }
			/// <summary>
			/// Left unset, this is the default token, which never signals cancellation.
			/// </summary>
			public CancellationToken CancellationToken { set; get; }
			
			
			public FlyerParameters() { }

			/// <summary>
			/// Assigns each property one by one. A property added to FlyerParameters must also be
			/// added here, or copies will silently keep its default value.
			/// </summary>
			public FlyerParameters(FlyerParameters flyerParameters)
			{
				// A null source gives an instance with every property at its default: FlySpeed 0,
				// a null OnComplete and a CancellationToken that can never be cancelled.
				if (flyerParameters == null)
					return;

				TemplateFilename = flyerParameters.TemplateFilename;
				PathTemplateFilename = flyerParameters.PathTemplateFilename;
				StartPosition = flyerParameters.StartPosition;
				TargetPosition = flyerParameters.TargetPosition;
				IntroPosition = flyerParameters.IntroPosition;
				FlySpeed = flyerParameters.FlySpeed;
				FlyDurationOverride = flyerParameters.FlyDurationOverride;
				IntroDelay = flyerParameters.IntroDelay;
				OutroDelay = flyerParameters.OutroDelay;
				MovementType = flyerParameters.MovementType;
				EaseHelper = flyerParameters.EaseHelper;
				UseRandomOffsetCurve = flyerParameters.UseRandomOffsetCurve;
				SfxAction = flyerParameters.SfxAction;
				TopLayer = flyerParameters.TopLayer;
				DisableRotation = flyerParameters.DisableRotation;
				MoverCreateOptions = flyerParameters.MoverCreateOptions;
				OnComplete = flyerParameters.OnComplete;
				CancellationToken = flyerParameters.CancellationToken;
			}
		}
		
		/// <summary>
		/// The steps of a board element's life on its tile that it tells the game about.
		/// </summary>
		public enum EventStep
		{
			AttachedOnTile,
			DetachedOnTile,
			BeingShuffled,
			AfterShuffle,
			BeingCollected,
			OnDetected
		}

		/// <summary>
		/// Carries results back from CreateFlyer to the caller, currently only the flight time.
		/// </summary>
		public class FlyerReturnParameters 
		{
			public Time FlyTime { set; get; }
		}

        /// <summary>
        /// The game's event hub: the one created last, until it is destroyed (then null).
        /// </summary>
        public static EventManager Instance { get; private set; }

        protected override void OnCreate()
        {
            base.OnCreate();
            Instance = this;
        }

        protected override void OnDestroy()
        {
            if (Instance == this)
            {
                Instance = null;
            }
            base.OnDestroy();
        }

        #region Events

        #region Gameplay events

        public Action<Tile> OnMoved { get; set; }

        public Action<Cluster> OnClusterCollected { get; set; }

        public Action<Tile> OnTileHighlighted { get; set; }

        /// <summary>
        /// Raised when a destructible item's last hit starts its cluster popping.
        /// </summary>
        public Action ClusterStartedPoppingEvent { get; set; }

        /// <summary>
        /// Calls the event's listeners, if it has any.
        /// </summary>
        public void Fire(Action handler)
        {
            handler?.Invoke();
        }

        #region Named events (EventMessages.Events)

        private readonly Dictionary<Action<object>, Delegate> namedListeners = new Dictionary<Action<object>, Delegate>();

        private readonly List<KeyValuePair<EventFilter, Action<EventFilter>>> filteredListeners = new List<KeyValuePair<EventFilter, Action<EventFilter>>>();

        /// <summary>
        /// Listens to the event of that name: the level's start (OnLevelStarted) or a character
        /// landing on the top scene (OnCharacterLandedOnTopScene), whose listener gets the
        /// character. Other names have no source here.
        /// </summary>
        public void AddEventListener(string eventName, Action<object> listener)
        {
            Delegate handler = null;
            if (eventName == EventMessages.Events.LEVEL_STARTED)
                OnLevelStarted += (Action)(handler = (Action)(() => listener(null)));
            else if (eventName == EventMessages.Events.STAGED_LEVEL_LAND_ON_TOP_SCENE)
                OnCharacterLandedOnTopScene += (Action<GameObject>)(handler = (Action<GameObject>)(character => listener(character)));
            if (handler != null)
                namedListeners[listener] = handler;
        }

        /// <summary>
        /// Listens to the event of that name for the objects under the scope's object only.
        /// </summary>
        public void AddEventListener(string eventName, Component scope, Action<GameObject> listener)
        {
            AddEventListener(eventName, source =>
            {
                var gameObject = source as GameObject;
                if (scope == null || gameObject == scope.GameObject || (gameObject != null && System.Linq.Enumerable.Contains(gameObject.Parents, scope.GameObject)))
                    listener(gameObject);
            });
        }

        /// <summary>
        /// Keeps the listener for the events that the filter lets through.
        /// </summary>
        public void AddEventListener(EventFilter filter, Action<EventFilter> listener)
        {
            filteredListeners.Add(new KeyValuePair<EventFilter, Action<EventFilter>>(filter, listener));
        }

        public void RemoveEventListener(string eventName, Action<object> listener)
        {
            if (!namedListeners.TryGetValue(listener, out var handler))
                return;
            namedListeners.Remove(listener);
            if (handler is Action started)
                OnLevelStarted -= started;
            else
                OnCharacterLandedOnTopScene -= (Action<GameObject>)handler;
        }

        #endregion

        /// <summary>
        /// Raised at each step of a board element's life, with the object it concerns (null when none).
        /// </summary>
        public Action<EventStep, object> OnEventStep { get; set; }

        private Action<Tile> onTileBeingCollected;

        public void AddTileBeingCollected(Action<Tile> listener)
        {
            onTileBeingCollected += listener;
        }

        public void RemoveTileBeingCollected(Action<Tile> listener)
        {
            onTileBeingCollected -= listener;
        }

        /// <summary>
        /// Tells the listeners added through AddTileBeingCollected that a tile is being collected.
        /// </summary>
        public void NotifyTileBeingCollected(Tile tile)
        {
            onTileBeingCollected?.Invoke(tile);
        }

        public void NotifyEventStep(EventStep step, object target = null)
        {
            OnEventStep?.Invoke(step, target);
        }

        /// <summary>
        /// Raises the step, then lets the caller go on.
        /// </summary>
        public Task NotifyEventStepAsync(EventStep step, object target = null)
        {
            NotifyEventStep(step, target);
            return Task.CompletedTask;
        }

        public Action OnHighlightEnded { get; set; }

        public Action<Tile, bool> OnTileCollected { get; set; }

        public Action<Cluster, bool> OnClusterWillBeCollected { get; set; }

        public Action<List<Component>> OnPositionTile { get; set; }

        public Action<List<Component>> OnNeighbourTile { get; set; }

        public Action<List<char>> OnBoardScenesChanged { get; set; }

        /// <summary>
        /// Tells the listeners of the running event manager that the components' tiles were placed.
        /// </summary>
        public static void FirePositionTileEvent(List<Component> components)
        {
            Instance?.OnPositionTile?.Invoke(components);
        }

        /// <summary>
        /// Tells the listeners that the components' tiles have new neighbours.
        /// </summary>
        public static void FireNeighbourTileEvent(List<Component> components)
        {
            Instance?.OnNeighbourTile?.Invoke(components);
        }

        /// <summary>
        /// Tells the listeners that the board's scenes changed, with the kinds of change (none
        /// given means any).
        /// </summary>
        public static void FireBoardScenesChangedEvent(List<char> changes = null)
        {
            Instance?.OnBoardScenesChanged?.Invoke(changes);
        }
        
        public Action<string> OnTileCollectionAnimationStarted { get; set; }
        
        public Action<string> OnTileCollectionAnimationComplete { get; set; }

        public Action<Stage> OnStageTransitionStarted { get; set; }
        
        public Action<Stage> OnStageTransitionFinished { get; set; }

        public Action<Tile> OnTileDiscarded { get; set; }
        
        public Action<Tile> OnTileAdded { get; set; }
        
        public Action<Tile> OnTileAddedDisposable { get; set; }

        public Action<Tile> OnTileRemoved { get; set; }

        public Action<Tile, Tile> OnTileReplacing { get; set; }

        public Action<string, int> OnCollectValueChanged { get; set; }

        public Action<Tile> OnComboSpawned { get; set; }

        public Action<Tile> OnRewardSpawned { get; set; }

        public Action<GameObject, GameObject> OnJokerReplaced { get; set; }

        /// <summary>
        /// The bool argument comes with the cluster. Its meaning is set by whoever raises this
        /// hook.
        /// </summary>
        public Action<Cluster, bool> BeforeClusterCollectionStarted { get; set; } 

        
        public Action OnUnfreezeBoard { get; set; }

        public Action OnSkillButtonPressed { get; set; }

        public Action<BoosterType, Vector2, int> OnBoosterAnimStarted { get; set; }

        public Action OnPoofEffectStared { get; set; }

        #endregion

        #region Campaign map events

        // Called every time a different POI is highlighted in campaign map
        public Action<Poi> OnPoiChanged { get; set; }
   
        #endregion

        #region TLE events

        // Called every time a skill is activated by the player
        public Action<Cluster> OnSkillActivated { get; set; }
        
        // Called when the lock is released - board disappears/fades
        public Action OnSkillOver { get; set; }
        
        // Called when skillOverSequence is finished
        public Action OnSkillOverTotally { get; set; }

        // Called after booster or unlocked power up explodes 
        public Action OnExplosion { get; set; }

        #endregion

        #region Failsafe shuffle events

        public Action OnFailSafeShuffleStarted { get; set; }

        #endregion
        #region Level events

        public Action<OutOfMovesEventArgs> OnOutOfMoves { get; set; }

        //Level intro flow entry point
        public Action ShowLevelIntro { get; set; }
		
        public Action OnMoveCounterChanged { get; set; }

        public Action OnMovesPurchased { get; set; }

        public EventHandler<LevelFinishedEventArgs> OnLevelFinished { get; set; }

        public Game.Levels.LevelManager LevelManager => Game.Components.Find.First<Game.Levels.LevelManager>();

        public Game.Cooldowns.CooldownManager CooldownManager => Game.Components.Find.First<Game.Cooldowns.CooldownManager>();

        /// <summary>
        /// Whether the game's time runs in a level or elsewhere.
        /// </summary>
        public GameTime GameTime { get; } = new GameTime();

        /// <summary>
        /// Each read builds a new observable. Nothing is attached to OnLevelFinished until someone
        /// subscribes, each subscriber attaches its own handler, and disposing the subscription
        /// detaches it. Select drops the sender and passes on only the event args.
        /// </summary>
        public IObservable<LevelFinishedEventArgs> WhenLevelFinished
        {
            get 
            {
                // The add and remove lambdas read the property, combine the delegates and write
                // the result back. A plain assignment to OnLevelFinished elsewhere also removes
                // the handlers these subscriptions added.
                return Observable.FromEventPattern<LevelFinishedEventArgs>(h => OnLevelFinished += h, h => OnLevelFinished -= h).Select(e => e.EventArgs);
            }
            
        }
        

        //When this event is called, we know the HUD icon was already animated to its final position
        public EventHandler<LevelFinishedEventArgs> OnLevelEndSequenceFinished { get; set; }

        public Action OnLevelClosed { get; set; }        
        
        public Action OnLevelStarted { get; set; }   

        public Action<GameObject> OnCharacterLandedOnTopScene { get; set; }
        
        #endregion

        #region Misc events

        public Action<GameRestartEventArgs> OnGameRestart { get; set; }
		
        public Action<bool> OnHideStartButton { get; set; }  

        public Action OnReshowStartButton { get; set; }

        public Action<CaptainPlanet.ConnectionStatus, string> OnCaptainPlanetStatusArrived { get; set; }

        public Action<PaintAreaBase> OnPaintAreaActivated { get; set; }


        #endregion

        /// <summary>
        /// The levels completed on each level line, by the line's name.
        /// </summary>
        public static Dictionary<string, int> LevelCounts { get; } = new Dictionary<string, int>();

        /// <summary>
        /// Logs a named game event.
        /// </summary>
        public static void LogEvent(string eventName) => Ixtarex.Logs.Log.Info("Events", eventName);

        /// <summary>
        /// The lives' events: a life gained or consumed, with its currency type and amount.
        /// </summary>
        public LifeEvents Life { get; } = new LifeEvents();

        public class LifeEvents
        {
            private readonly System.Reactive.Subjects.Subject<(CurrencyType CurrencyType, long Amount)> onLifeGained = new System.Reactive.Subjects.Subject<(CurrencyType CurrencyType, long Amount)>();
            private readonly System.Reactive.Subjects.Subject<(CurrencyType CurrencyType, long Amount)> onLifeConsumed = new System.Reactive.Subjects.Subject<(CurrencyType CurrencyType, long Amount)>();

            public IObservable<(CurrencyType CurrencyType, long Amount)> OnLifeGained => onLifeGained;
            public IObservable<(CurrencyType CurrencyType, long Amount)> OnLifeConsumed => onLifeConsumed;

            public void LifeGained(CurrencyType lifeType, long amount) => onLifeGained.OnNext((lifeType, amount));
            public void LifeConsumed(CurrencyType lifeType, long amount) => onLifeConsumed.OnNext((lifeType, amount));
        }

        /// <summary>
        /// Registers a listener on one of the events; disposing the result removes it.
        /// </summary>
        public static class EventRegistrator
        {
            public static IDisposable RegisterListener<T>(IObservable<T> source, Action<T> listener) => source.Subscribe(listener);
        }

        #region Captain Planet events

        /// <summary>
        /// The static hooks are shared by every EventManager and can be reached before any instance
        /// exists. Handlers stay attached until they are removed explicitly.
        /// </summary>
        public static Action<bool, string, string> OnDataSaveToCloud { get; set; }

        public static Action<bool, string, string> OnLoadDataFromCloud { get; set; }

        public static Action<bool, string, string> OnDeleteDataFromCloud { get; set; }

        public static Action OnUserChangesFromCloud { get; set; }
        
        public static Action<bool, bool> OnAudioInterrupted { get; set; }

        public static Action OnApplicationBecomeActive { get; set; }

        #endregion

        #region Game init sequence events

        /// <summary>
        /// Static so that start-up code can raise it without an EventManager instance.
        /// </summary>
        public static Action OnAASplashScreenCompleted { get; set; }

        public static Action OnFirstLoadingScreenCompleted { get; set; }

        #endregion

        #region UI events

        public Action UI_Init { get; set; }

        /// <summary>
        /// The position comes back through the callback rather than as a return value. The nullable
        /// Vector3 lets a handler report that it has no position.
        /// </summary>
        public Action<string, Action<Vector3?>> UI_GetPosition { get; set; }        
        
        /// <summary>
        /// The raiser passes a TaskCompletionSource and can await its Task for the answer. Nothing
        /// in this class completes it, so with no handler set an awaiting caller never resumes.
        /// </summary>
        public Action<TaskCompletionSource<bool>, string> UI_ShowYesNoPopup { get; set; }

        public Action<TaskCompletionSource<bool>, string, bool, string, bool> UI_ShowOKPopup { get; set; }

        public Action<TaskCompletionSource<bool>, string, bool> UI_ShowRetryPopup { get; set; }

        public Action<TaskCompletionSource<bool>, string, bool, bool> UI_ShowConnectingPopup { get; set; }

        public Action<TaskCompletionSource<bool>, string, string> UI_ShowTransactionFailed { get; set; }

        public Action<TaskCompletionSource<bool>, string> UI_ShowGenericError { get; set; }

        public Action UI_ShowQuitGamePopup { get; set; } 

        public Action<TaskCompletionSource<bool>, long> UI_ShowIAP { get; set; }

        public Action<CharacterData> UI_ShowGetCharacter { get; set; }

        public Action<BitmapData, IReward> UI_FillBitmapData { get; set; }

        public Action<List<QuantifiedReward>, string> UI_ShowPurchaseSummary { get; set; }
        
        public Action<IEnumerable<Installation>> UI_ShowDLCPopup { get; set; }
        
        public Action UI_ShowPostFinalLevel { get; set; }

        public Action OnDataCollectionChanged { get; set; }

        public Action OnLevelTransitionFinished { get; set; }

        public Action UI_HammerTime { get; set; }

        public Action UI_RowClearerTime { get; set; }

        public Action UI_ColumnClearerTime { get; set; }

        public Action<bool> UI_OnHammerActivate { get; set; }

        public Action UI_OnSkillChargeActivated { get; set; }

        public Action UI_OnSkillChargeDeactivated { get; set; }

        public Action UI_OnBoardRearrangeActivated { get; set; }

        public Action UI_OnBoardRearrangeDeactivated { get; set; }

        public Action UI_OnBoardRearrangeFinished { get; set; }

        public Action UI_OnClearingBoosterAnimationFinished { get; set; }
        
        public Action<NarrativeTransitionEventArgs> NarrativeTransition { get; set; }
        
        public Action<EnterMainMenuEventArgs> OnEnterMainMenu { get; set; }

        public DeferredAction<Map> MainMenuMapCreated { get; set; }

        public Action OnMainMenuButtonsShown { get; set; }

        public Action UI_OnLevelRequirementsHidden { get; set; }

        public Action UI_OnHUDElementsShown { get; set; }
        
        public Action UI_HandleDeepLinkRedirect { get; set; }

        public Action<IInventoryItem> OnItemAdded { get; set; }
        public Action<IInventoryItem> OnItemRemoved { get; set; }
        public Action<CharacterData> OnCharacterUnlocked { get; set; }
        public Action<List<CampaignDataTable.PoiData>> OnPOIsUnlocked { get; set; }
        public Action<bool> OnSetBoostersVisible { get; set; }
        public Action OnPauseEnabledChanged { get; set; }
        public Action OnRedirectionSet { get; set; }
        
        #endregion

        #region Common functions

        // first token is name of vfx asset, second position, third callback when VFX will be destroyed
        public Action<string, Vector3, Action<GameObject>> CreateVFX { get; set; }
        /// <summary>
        /// The second argument is the callback that receives the FlyerReturnParameters for the
        /// flight.
        /// </summary>
        public Action<FlyerParameters, Action<FlyerReturnParameters>> CreateFlyer { get; set; }
        public Action BoardDarkeningOver { get; set; }

        public Action BoardDarkened { get; set; }
        public Action<string> OnNarrativeCompleted { get; set; }
        public Action<string> OnNarrativeFinished { get; set; }
        public Action<SyncTransactionResult, TransactionHandler.TransactionType, string, int, string> OnTransactionFinishedWithResult { get; set; }
        public Action OnStoryPhotosLoaded { get; set; }
        /// <summary>
        /// As with the popups, the handler receives the TaskCompletionSource that the raiser may be
        /// awaiting.
        /// </summary>
        public Action<TaskCompletionSource<bool>> OnHandleNoInternet { get; set; }
        public Action<SocialManager.SNSType> OnAccountLinkerFinished { get; set; }
        public Action<string> OnLevelIntroLoaded { get; set; }
        public Action OnLevelIntroClosed { get; set; }
        public Action OnShowRewardsAnimationCompleted { get; set; }
        public Action<bool> OnBoosterBuyFinished { get; set; }
        public Action OnShowCharacterProgress { get; set; }
        public Action TutorialReset { get; set; }
        public DeferredAction OnPoiCustomizationAddedToStage { get; set; }
        public Action OnShowNarrativeSpeechBubble { get; set; }
        public Action OnHideNarrativeSpeechBubble { get; set; }
        public Action UI_OnHammerDeactivate { get; set; }
        public Action UI_OnRowClearerDeactivate { get; set; }
        public Action UI_OnColumnClearerDeactivate { get; set; }
        public Action<NarrativeStep> OnNarrativeStep { get; set; }
        public DeferredAction<bool> OnCaptainPlanetInitialized { get; set; }
        public Action OnFailsafeShuffleFailed { get; set; }
        public Action<int> OnMainLevelChanged { get; set; }
        public Action<int> OnTenDailyLevelChanged { get; set; }
        public Action OnGameStarted { get; set; }
        public Action OnBoosterPlacementStarted { get; set; }
        public Action OnBoosterPlacementFinished { get; set; }
        public Action OnAllBoosterPlacementFinished { get; set; }
        public Action<int> OnBeforePrelevelBoosterSequenceStarted { get; set; }
        public Action OnAfterHestiaApplied { get; set; }
        /// <summary>
        /// The setter is internal, so code outside this assembly can neither assign nor "+=" a
        /// handler here, because both need the setter. It can only read and invoke.
        /// </summary>
        public Action<QuantifiedReward> OnLevelEndRewardAddedToInventory { get; internal set; }
        public Action OnBattlePassScreenOpened { get; set; }
        public Action OnBattlePassScreenClosed { get; set; }
        public Action OnTLELevelEndFlowStarted { get; set; }
        public Action OnBattlePassEventStartedShown { get; set; }
        public Action OnEventStatusStartedClosed { get; set; }
        public Action OnEventMainOpened { get; set; }
        public Action<string> OnIrisAssetDownloaded { get; set; }
        public Action OnAvailableActionPointCostReached { get; set; }
        public Action OnNewPostProgressLevelsAdded { get; set; }
        public Action<bool> OnPostProgressLevelsRefreshed { get; set; }
        public Action<BoosterType> OnBoosterUsed { get; set; }
        public Action<Tile> OnPowerUpTriggered { get; set; }
        public Action<Game.SocialEvents.Scoring.CollectTileMessage, bool> OnAddCollectTileMessage { get; set; }

        #endregion

        #endregion

        #region Typed events

        /// <summary>
        /// Listeners of the events fired by type, by the type they listen to.
        /// </summary>
        private readonly Dictionary<Type, List<Delegate>> listeners = new Dictionary<Type, List<Delegate>>();

        private int lastListenerId;

        /// <summary>
        /// Calls the listener with each event fired from now on that is a T (or derives from it).
        /// </summary>
        /// <returns>An id for this listening, new at each call.</returns>
        public int AddListener<T>(Action<T> listener)
        {
            if (!listeners.TryGetValue(typeof(T), out var typeListeners))
            {
                typeListeners = new List<Delegate>();
                listeners[typeof(T)] = typeListeners;
            }
            typeListeners.Add(listener);
            return ++lastListenerId;
        }

        /// <summary>
        /// Stops calling the listener (the same delegate that was added) for events of type T.
        /// </summary>
        public void RemoveListener<T>(Action<T> listener)
        {
            if (listeners.TryGetValue(typeof(T), out var typeListeners))
            {
                typeListeners.Remove(listener);
            }
        }

        /// <summary>
        /// Calls every listener of the event's type and of the types it derives from, in the order
        /// they were added. A listener added or removed meanwhile takes effect from the next event.
        /// </summary>
        public void FireEvent<T>(T eventArgs)
        {
            if (eventArgs == null)
            {
                return;
            }
            var due = new List<Delegate>();
            foreach (var entry in listeners)
            {
                if (entry.Key.IsInstanceOfType(eventArgs))
                {
                    due.AddRange(entry.Value);
                }
            }
            foreach (var listener in due)
            {
                if (listener is Action<T> typedListener)
                {
                    typedListener(eventArgs);
                }
                else
                {
                    listener.DynamicInvoke(eventArgs);
                }
            }
        }

        /// <summary>
        /// A task that completes with the next event of type T fired.
        /// </summary>
        public Task<T> WaitFor<T>()
        {
            var completion = new TaskCompletionSource<T>();
            Action<T> listener = null;
            listener = eventArgs =>
            {
                RemoveListener(listener);
                completion.TrySetResult(eventArgs);
            };
            AddListener(listener);
            return completion.Task;
        }

        /// <summary>
        /// Listeners of the events triggered by type with a payload (Trigger), by that type.
        /// </summary>
        private readonly Dictionary<Type, List<Delegate>> payloadListeners = new Dictionary<Type, List<Delegate>>();

        /// <summary>
        /// Calls the listener with the payload of each event of type T triggered from now on.
        /// </summary>
        /// <returns>An id for this listening, new at each call.</returns>
        public int AddListener<T>(Delegate listener)
        {
            if (!payloadListeners.TryGetValue(typeof(T), out var typeListeners))
            {
                typeListeners = new List<Delegate>();
                payloadListeners[typeof(T)] = typeListeners;
            }
            typeListeners.Add(listener);
            return ++lastListenerId;
        }

        /// <summary>
        /// Stops calling the listener (an equal delegate) for the events of type T triggered.
        /// </summary>
        public void RemoveListener<T>(Delegate listener)
        {
            if (payloadListeners.TryGetValue(typeof(T), out var typeListeners))
            {
                typeListeners.Remove(listener);
            }
        }

        /// <summary>
        /// Calls every listener of the event type with the payload, in the order they were added.
        /// </summary>
        /// <returns>How many listeners were called.</returns>
        public int Trigger(Type eventType, params object[] payload)
        {
            if (!payloadListeners.TryGetValue(eventType, out var typeListeners))
            {
                return 0;
            }
            var due = new List<Delegate>(typeListeners);
            foreach (var listener in due)
            {
                listener.DynamicInvoke(payload);
            }
            return due.Count;
        }

        #endregion

        /// <summary>
        /// The values are implicitly numbered 0 to 5 in declaration order. Inserting a value in the
        /// middle renumbers every value after it.
        /// </summary>
        public enum GameRestartCause
		{
			LevelFailed,
			LevelSucceed,
			LevelSucceedWithActionPointReward,
			ProfileReload,
			ProfileReset,
			NormalExit
		}

        /// <summary>
        /// Creates the deferred action of the named event with its handler: "map_created" is
        /// MainMenuMapCreated.
        /// </summary>
        public void Create(string eventName, Action<Map> handler)
        {
            if (eventName == "map_created") MainMenuMapCreated = new DeferredAction<Map>(handler);
        }

        /// <summary>
        /// Raised with the name of each game event that starts ("event_start"); a stage runs the
        /// commands it keeps for that event.
        /// </summary>
        public Action<string> OnGameEvent { get; set; }

		/// <summary>
		/// The running social event's activity.
		/// </summary>
		public Game.SocialEvents.EventActivity ActiveEvent => Game.Components.Find.First<Game.SocialEvents.EventActivity>();
	}
}
