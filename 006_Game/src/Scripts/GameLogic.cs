using Game.Boosters;
using Game.Characters;
using Game.Components;
using Game.LevelEnd;
using Game.Rewards;
using Game.Scripts.Conditions;
using Game.Scripts.Events;
using Game.Scripts.Stages;
using Ixtarex.Engine;
using Ixtarex.Templates;
using Ixtarex.Util;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Reactive.Subjects;

namespace Game.Scripts
{
	/// <summary>
	/// Game logic class.
	/// </summary>
	[Component("Scripts/GameLogic")]
	public class GameLogic : Component
	{
		public enum LevelEndMode
		{
			Success,
			Failure,
			GiveUp
		}

		private readonly Subject<LevelFinishedEventArgs> whenLevelFinished = new Subject<LevelFinishedEventArgs>();

		private bool levelFinished;

		private const string kReferencesCategory = "References";
		private const string kConfigCategory = "Config";

		
		/// <summary>
		/// Gets or sets the condition to beat to win the level.
		/// </summary>
		/// <value>The victory condition.</value>
		[Category (kReferencesCategory)]
		[AllowNull(false)]
		public ConditionHandler VictoryCondition { get; set; }

		/// <summary>
		///  Gets or sets the condition to which the player fails.
		/// </summary>
		/// <value>The fail condition.</value>
		[Category (kReferencesCategory)]
		[AllowNull(false)]
		public ConditionHandler FailCondition { get; set; }
		
		/// <summary>
		/// The level.
		/// </summary>
		private Level level;

		/// <summary>
		/// The level this logic plays: the world's level, found when the logic starts.
		/// </summary>
		public Level Level => level;

		/// <summary>
		/// Set to true when the game has been paused.
		/// </summary>
		private bool paused;

		private Dictionary<BoosterType, int> boostersCount;

		private bool gameStarted;

		private bool notifyOnMoveEnd;

		private LevelEndSequence levelEndSequence;
		
		
		/// <summary>
		/// Gets or sets the character selector.
		/// </summary>
		/// <value>The character selector.</value>
		[Category(kReferencesCategory)]
		public CharacterSelector CharacterSelector { get; set; }
		
		/// <summary>
		/// Gets or sets the number of seconds between the completion of the level and revealing the level end screen to the player.
		/// </summary>
		[Category(kConfigCategory)]
		public Time LevelEndScreenDelay { get; set; }

		/// <summary>
		/// Gets or sets the number of steps required to be left for the player to trigger frenzy mode.
		/// </summary>
		[Category(kConfigCategory)]
		public int RemainingStepsForFrenzyMode { get; set; }

		[TemplateIgnore(true)]
		public bool Retrying { get; set; }

		[TemplateIgnore(true)]
		public BoosterReminderEventArgs BoosterReminderEventArgs { get; set; }

		/// <summary>
		/// Gets or sets the campaign settings of the level: its tile tags and its tile collection task.
		/// </summary>
		public CampaignLevelSettings CampaignLevelSettings { get; set; }
        
		/// <summary>
		/// Gets or sets the move counter.
		/// </summary>
		/// <value>The move counter.</value>
		public Pint MoveCounter { get; set; }

		/// <summary>
		/// The moves left, as the level end counts them.
		/// </summary>
		public int MovesCount => MoveCounter;

		/// <summary>
		/// What the level's scoring has already counted of the moves.
		/// </summary>
		public LevelScoring Scoring { get; } = new LevelScoring();

		/// <summary>
		/// The rewards the level's pools gave during play; the level end pays them out.
		/// </summary>
		public List<QuantifiedReward> PoolRewards { get; } = new List<QuantifiedReward>();
		
		/// <summary>
		///  Gets a value indicating whether this \c GameLogic is level started.
		/// </summary>
		/// <value><c>true</c> if is level started; otherwise, <c>false</c>.</value>
		public bool IsLevelStarted
		{
			get
			{
				return gameStarted;
			}
		}

		/// <summary>
		/// Whether the player can still play on: the level has not ended.
		/// </summary>
		public bool PlayerCanContinue => !IsLevelEnded;

		/// <summary>
		/// Whether the level is played in stages (its object has a staged level).
		/// </summary>
		public bool HasStagedLevel => Level?.GetComponent<StagedLevel>() != null;

		/// <summary>
		/// The ball the board's clusters are found around.
		/// </summary>
		public Ball ball;

		/// <summary>
		/// The event manager the level's events go through.
		/// </summary>
		public EventManager EventManager => EventManager.Instance;

		/// <summary>
		/// Gets a value indicating whether this <see cref="Game.Scripts.GameLogic"/> is level ended.
		/// </summary>
		/// <value><c>true</c> if is level ended; otherwise, <c>false</c>.</value>
		public bool IsLevelEnded
		{
			get
			{
				return levelFinished;
			}
		}
		
		/// <summary>
		/// The number of flyers that are currently in flight. 
		/// </summary>
		/// <value>The in progress flyer count.</value>
		public int InProgressFlyerCount { get; set; }

		/// <summary>
		/// Whether a booster placement is currently in progress. This is separate from in-progress flyer count.
		/// </summary>
		public bool BoosterPlacementInProgress { get; set; }

		/// <summary>
		/// The information about the level success/failure.
		/// </summary>
		public LevelEndSequence LevelEndSequence
		{
			get
			{
				return levelEndSequence;
			}
			private set
			{
				levelEndSequence = value;
			}
		}
		
		/// <summary>
		/// Gets the hammer skill used to blast a tile from the board.
		/// </summary>
		/// <value>The hammer skill.</value>
		public Hammer HammerSkill { get; private set; }

		/// <summary>
		/// Gets the skill charge booster used to charge skill meter.
		/// </summary>
		/// <value>The skill charge booster.</value>
		public SkillChargeBooster SkillChargeBooster { get; private set; }

		/// <summary>
		/// Gets the board re-arrange booster.
		/// </summary>
		/// <value>The board rearrange booster.</value>
		public BoardRearrangeBooster BoardRearrangeBooster { get; private set; }

		/// <summary>
		/// Gets the row clearer booster.
		/// </summary>
		/// <value>The row clearer booster.</value>
		public RowClearerBooster RowClearerBooster { get; private set; }

		/// <summary>
		/// Gets the column clearer booster.
		/// </summary>
		/// <value>The column clearer booster.</value>
		public ColumnClearerBooster ColumnClearerBooster { get; private set; }
		
		/// <summary>
		/// Gets the explosive boosters.
		/// </summary>
		public List<ExplosiveBoosterComponent> ExplosiveBoosters { get; }

		/// <summary>
		/// Gets a value indicating whether this instance is any explosive booster active.
		/// </summary>
		/// <value><c>true</c> if is any explosive booster active; otherwise, <c>false</c>.</value>
		public bool IsAnyExplosiveBoosterActive { get; }
		
		/// <summary>
		/// Gets the move counter condition.
		/// </summary>
		/// <value>The move counter condition.</value>
		public MoveCounterCondition MoveCounterCondition { get; private set; }

		/// <summary>
		/// What collecting a tile also does while a skill's target is chosen on the board.
		/// </summary>
		public GameSkillSelectHelper GameSkillSelectHelper { get; } = new GameSkillSelectHelper();

		/// <summary>
		/// Exposed as IObservable so outside code can subscribe but cannot push values into the
		/// subject.
		/// </summary>
		public IObservable<LevelFinishedEventArgs> WhenLevelFinished => whenLevelFinished;
		
		/// <summary>
		/// Triggered when level is completed even before the level end screen is revealed.
		/// </summary>
		public event Action<LevelEndSequence> OnLevelEnding;
		
		public event Action OnMoveEnded;

		/// <summary>
		/// Triggered once the level has loaded and the input was waited for.
		/// </summary>
		public event Action LevelLoaded;

		private bool GameplayTimerRunning
		{
			get
			{
				// All three must hold. The paused flag is driven by app minimise and resume and by
				// stage transition start and end.
				return IsLevelStarted && !IsLevelEnded && !paused;
			}
		}

		public override void OnStart ()
		{
			level = Find.First<Level>();
			LevelEndSequence = Find.First<LevelEndSequence>();
			MoveCounterCondition = Find.First<MoveCounterCondition>();
			// The level's boosters, each with its tally.
			HammerSkill = Find.First<Hammer>();
			SkillChargeBooster = Find.First<SkillChargeBooster>();
			BoardRearrangeBooster = Find.First<BoardRearrangeBooster>();
			RowClearerBooster = Find.First<RowClearerBooster>();
			ColumnClearerBooster = Find.First<ColumnClearerBooster>();
			boostersCount = Enum.GetValues(typeof(BoosterType)).Cast<BoosterType>().Distinct().ToDictionary(type => type, type => 0);
			GameApplication.Instance.AppMinimized += Instance_AppMinimized;
			GameApplication.Instance.AppResumed	+= Instance_AppResumed;

			// LevelLoaded runs only after the blackout is hidden and input has been waited for, so
			// the flags and stage subscriptions are set up then, not at start.
			new Operation (Blackout.Instance.Hide) .AppendWaitForInput() .Append(OnLevelLoaded) .Execute (this);
		}

		private void Instance_AppResumed ()
		{
			paused = false;
		}

		private void Instance_AppMinimized ()
		{
			paused = true;
		}
		
		private void OnStageTransitionStarted (Game.Scripts.Stages.Stage obj)
		{
			paused = true;
		}

		private void OnStageTransitionFinished (Game.Scripts.Stages.Stage obj)
		{
			paused = false;
		}

		private void OnInputAvailable ()
		{
			Level.AllowInput();
		}

		public override void OnStop ()
		{
			// Detached here to match the subscriptions made in OnStart.
			GameApplication.Instance.AppMinimized -= Instance_AppMinimized;
			GameApplication.Instance.AppResumed	-= Instance_AppResumed;
			Blackout.Instance.Show (false);
		}
		
		private void OnLevelLoaded () {
			gameStarted = true;
			levelFinished = false;
			
			// Cleared so a minimise before the level loaded does not leave the timer stopped.
			paused = false;

			// The staged level's taps are handled from here on.
			if (HasStagedLevel) Level.GetComponent<StagedLevel>().GameState = GameState.GamePlay;
		
			// Stage transitions pause the gameplay timer for their duration.
			EventManager.Instance.OnStageTransitionStarted += OnStageTransitionStarted;
			EventManager.Instance.OnStageTransitionFinished += OnStageTransitionFinished;
			EventManager.Instance.OnMovesPurchased += OnMovesPurchased;
			
			Level.WhenInputAvailable.Subscribe(_ => OnInputAvailable());

			// The level is won when its victory condition is fulfilled and lost when its fail
			// condition is (the moves have run out) while it is still played, as Move counts
			// moves: the last move of a level won or given up does not lose it.
			VictoryCondition.ConditionFulfilled += LevelConditionFulfilled;
			FailCondition.ConditionFulfilled += () => { if (IsLevelStarted && !IsLevelEnded) FinishLevel(LevelEndMode.Failure, new List<QuantifiedReward>(), MoveCounter); };

			LevelLoaded?.Invoke();
			// The character lands on the level's top scene (a character the level forces lands with
			// its own object), then the level starts.
			var forced = Find.First<CharacterManager>()?.ForcedCharacter;
			EventManager.Instance.OnCharacterLandedOnTopScene?.Invoke(forced != null ? CharacterFactory.Instance.GetCharacterObject(forced) : Level.GameObject);
			EventManager.Instance.OnLevelStarted?.Invoke();
		}

		/// <summary>
		/// Gives the board its input back once the step named by the reason is done.
		/// </summary>
		public void RestoreInteractable(string reason)
		{
			Level?.AllowInput();
		}

		/// <summary>
		/// The victory condition's tile collection condition that collects the given tile type.
		/// </summary>
		public TileCollectionCondition GetTaskTileCollectionCondition(string tileTypeToCollect)
		{
			return VictoryCondition.TileConditions.Find(condition => condition.TileTypeToCollect == tileTypeToCollect);
		}
			
		

		/// <summary>
		/// A move is completed when the counter changes due to user action or a bonus move. A move is not affected by processing activities triggered in cascade.
		/// </summary>
		/// <param name="tile"></param>
		public void Move(Tile tile)
		{
			// Moves only count between level start and end. The counter drops by one before the
			// condition sees it, so 20 left becomes 19 and MoveCounterCondition is updated with
			// 19. The booster tally and OnMoveEnded follow.
			if(IsLevelStarted && !IsLevelEnded) {
				EventManager?.Trigger(typeof(MoveStartedEvent), tile);
				MoveCounter.Set(MoveCounter - 1);
				MoveCounterCondition.Update(MoveCounter);
				
				TrackPowerUps();

				OnMoveEnded?.Invoke();
				EventManager?.Trigger(typeof(MoveEndedEvent));
			}
		}

		private void LevelConditionFulfilled()
		{
			gameStarted = false;
			OnLevelEnding?.Invoke(LevelEndSequence);
			EventManager?.FireEvent(LevelEndSequence);
			FinishLevel(LevelEndMode.Success, PoolRewards, MoveCounter);
		}
		
		/// <summary>
		/// Invoke this method whenever the player decides to give up while playing the level.
		/// </summary>
		public void GiveUp()
		{
			FinishLevel(LevelEndMode.GiveUp, new List<QuantifiedReward>(), MoveCounter);
		}
		
		/// <summary>
		/// Raises the component's update event.
		/// </summary>
		public override void OnUpdate()
		{
			// Runs every frame. While the level is not started, has ended, or is paused, the timer
			// is reset instead of advanced, so minimised time and stage transitions are not
			// counted.
			if (GameplayTimerRunning) {
				PuzzleTimer.SecondsPassed ().UpdateHourlyTimer (level.Name);
			} else {
				PuzzleTimer.ResetTimer ();
			}
		}
		
		/// <summary>
		/// Finishes the stage and shows the finish screen.
		/// </summary>
		public void FinishLevel(LevelEndMode finishedState, IReadOnlyList<QuantifiedReward> rewards, int remainingSteps, BoosterReminderEventArgs boosterReminderEventArgs = null)
		{
			levelFinished = true;
			// The lambdas capture the parameter variable, so the value chosen here is what the
			// later step reads. An explicit argument wins; otherwise the BoosterReminderEventArgs
			// property is read when this step runs, not when FinishLevel is called.
			if (HasStagedLevel) Level.GetComponent<StagedLevel>().GameState = finishedState == LevelEndMode.Success ? GameState.LevelFinished : GameState.LevelFailed;
			if (Level != null) (finishedState == LevelEndMode.Success ? Level.onLevelCompleted : Level.onLevelFailed)?.Invoke();
			new Operation(() => { boosterReminderEventArgs = boosterReminderEventArgs == null ? BoosterReminderEventArgs : boosterReminderEventArgs; })
				.AppendWait(LevelEndScreenDelay)
				.Append(() => {
					// Built only after LevelEndScreenDelay has elapsed, for the level manager's
					// current level. WhenLevelFinished subscribers, then the event hub's
					// OnLevelFinished listeners, are notified before the end screen is created and
					// handed the same arguments.
					var levelFinishedEventArgs = new LevelFinishedEventArgs { LevelInfo = EventManager?.LevelManager?.CurrentLevel, Success = finishedState == LevelEndMode.Success, Rewards = rewards, RemainingSteps = remainingSteps, BoosterReminderEventArgs = boosterReminderEventArgs };
					whenLevelFinished.OnNext(levelFinishedEventArgs);
					EventManager?.OnLevelFinished?.Invoke(this, levelFinishedEventArgs);
					LevelEndSequence.ScreenToShow.Path(this).CreateInHierarchy<Game.Scripts.ViewController>().HandleEvent(levelFinishedEventArgs);
				})
				.Execute(this);
		}
		
		/// <summary>
		/// Tally all used boosters
		/// </summary>
		private void TrackPowerUps()
		{
			// Skill chargers are no longer power ups. They're one of the main aspects of the game
			if (HammerSkill != null)		boostersCount[BoosterType.HAMMER]		+= HammerSkill.UsageCount;
			// Each += reads the current dictionary entry first, so boostersCount must already hold
			// a key for every listed type or the indexer throws KeyNotFoundException. Absent
			// boosters are skipped.
			if (BoardRearrangeBooster != null)	boostersCount[BoosterType.BOARD_REARRANGE]	+= BoardRearrangeBooster.UsageCount;
			if (RowClearerBooster != null)	boostersCount[BoosterType.ROW_CLEARER]	+= RowClearerBooster.UsageCount;
			if (ColumnClearerBooster != null)	boostersCount[BoosterType.COLUMN_CLEARER]	+= ColumnClearerBooster.UsageCount;
		}

		private void OnBoosterUsed(BoosterType boosterType)
		{
		}

		private void OnMovesPurchased()
		{
			// The bought moves join the moves left and the level plays on.
			MoveCounter.Add(MoveCounterCondition.MovePurchaseCounter);
			levelFinished = false;
 			// Buying moves also tallies boosters, not just a completed Move.
 			TrackPowerUps();
		}


		/// <summary>
		/// A player of the board (PlayerList) and the character it plays first.
		/// </summary>
		public class Player
		{
			public Game.DataTables.CharacterData primaryCharacterData;

			/// <summary>
			/// True when the primary character's skill can be activated now.
			/// </summary>
			public bool HasSkillActiveAvailable() => primaryCharacterData?.Skill?.CanActivate() == true;
		}
	}
}
