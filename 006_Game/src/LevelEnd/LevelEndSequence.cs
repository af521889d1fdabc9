/*
 * A level-end component that reacts to the level-end event on the event hub, marks the level as
 * ended, and stops spawning of power-ups, special items and the XItem. It then handles the frenzy
 * music, spawns confetti, and hands the remaining move count to the level-end bombing, whose
 * explosions refresh the tap logic. Last, it gives the game logic's pool rewards and forces a
 * save. On start it may rewrite that pool first, turning persisted points into an action-point
 * reward. State changes go through a single method that raises an event and awaits every task
 * listeners attached to its arguments.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;
using System.Linq;
using System.Threading.Tasks;
using Ixtarex.Aspects;
using Ixtarex.Engine;
using Ixtarex.Sequences;
using Game.BoardEffects;
using Game.Characters;
using Game.Components;
using Game.Components.PiggyBank;
using Game.DataTables;
using Game.Scripts;
using Game.Scripts.Conditions;
using Game.Scripts.Events;
using Game.Scripts.Spawning;
using Game.Scripts.TapLogic;
using Game.Rewards;
using Game.SocialEvents;
using Game.SocialEvents.Scoring;
using Game.Levels;
using Game.Utils;
using Ixtarex.Logs;
using Time = Ixtarex.Engine.Time;

namespace Game.LevelEnd
{
    [Component("LevelEnd/LevelEndLogic", true)]
    public class LevelEndSequence : Component, ISkippable, IFastAccess
    {
        public string LevelEndBombingTemplate { get; set; }

        public string LevelEndConfettiTemplate { get; set; }

        public GameObject CameraLevelEndTarget { get; set; }

        public Time CharacterMoveDuration { get; set; }

        public Time CharacterStayDuration { get; set; }

        public Time WinBgDelay { get; set; }

        public float CharacterLevelEndScale { get; set; }

        public bool IsSkippable { get; set; }

        /// <summary>
        /// Whether the sequence darkened the board with the radial fader, and the opacity it left
        /// it at; the board effects keep that opacity when they restore the board.
        /// </summary>
        public bool UsedRadial { get; set; }

        public float RadialOpacity { get; set; }

        /// <summary>
        /// The screen the game logic opens when the level is over.
        /// </summary>
        public HierarchyPath ScreenToShow { get; set; }

        /// <summary>
        /// Found once in OnStart and may be null, so every use goes through a null check or the
        /// null-conditional operator.
        /// </summary>
        public LevelEndBombing LevelEndBombing { get; private set; }
        public IReadOnlyList<QuantifiedReward> LevelEndRewards { get; private set; }

        private const EaseHelper.BaseFunction characterMoveBaseFunction = EaseHelper.BaseFunction.Exponential;

        private Coroutine coroutine, endCoroutine;
        private EventManager eventManager;
        private GameLogic gameLogic;
        private Level level;
        private FreeBlastTapLogic tapLogic;
        private InputHandler inputHandler;
        private InputBlockScope inputBlock;
        private BoardEffectManager boardEffectManager;
        /// <summary>
        /// Read by InvokeFinish, which presents each entry through the move-reward gold event.
        /// </summary>
        private readonly List<QuantifiedReward> extraMoveRewards = new List<QuantifiedReward>();
        /// <summary>
        /// The current state, which ChangeState reports as the previous state on the next change.
        /// </summary>
        private LevelEndState state;
        /// <summary>
        /// Set by Skip.
        /// </summary>
        private bool skipped;
        private BoosterReminderEventArgs boosterReminderParams;

        private string originalRenderLayers;

        #region Events

        public event EventHandler<LevelEndStateChangedEventArgs> OnStateChanged;
        public event EventHandler OnCharacterStartsMovingToCenter;
        public event EventHandler OnCharacterMovedToCenter;
        public event EventHandler OnCharacterMovesFromCenter;
        public event EventHandler OnCharacterMovedBackFromCenter;
        public event EventHandler<GoldPresentedEventArgs> OnBaseGoldEarned;
        public event EventHandler<GoldPresentedEventArgs> OnPiggyGoldEarned;
        public event EventHandler<CurrencyChangedEventArgs> OnMoveRewardGoldEarned;
        public event EventHandler OnLevelEndBombingOver;

        #endregion


        #region Component methods

        /// <summary>
        /// The game logic must be found before AccountDelayedActionPoints runs, because that call
        /// reads and rewrites its pool rewards.
        /// </summary>
        public override void OnStart()
        {
            eventManager = Find.First<EventManager>();
            gameLogic = Find.First<GameLogic>();
            AccountDelayedActionPoints(gameLogic.PoolRewards);
            level = Find.First<Level>();
            tapLogic = Find.First<FreeBlastTapLogic>();
            boardEffectManager = Find.First<BoardEffectManager>();

            // Taken from the parent object, unlike the other dependencies, which are found
            // globally.
            inputHandler = GameObject.Parent.FindComponent<InputHandler>();
            LevelEndBombing = Find.First<LevelEndBombing>();

            // The sequence starts when the game logic reaches the level's goal and fires it on the hub.
            eventManager.AddListener<LevelEndSequence>(OnLevelEnding);
        }

        public override void OnStop()
        {
            inputBlock?.Dispose();
            // Cleared after disposing, so a second stop does not dispose the same scope again.
            inputBlock = null;
            eventManager.RemoveListener<LevelEndSequence>(OnLevelEnding);
        }

        #endregion

        #region Public methods

        /// <summary>
        /// Can run before the level end has started, because LevelEndBombing is reached through a
        /// null check.
        /// </summary>
        public void Skip()
        {
            skipped = true;
            // The bombs and rockets not yet gone off are taken back and the finish plays.
            LevelEndBombing?.Cancel();
        }

        #endregion

        #region Private methods

        /// <summary>
        /// Looked up again on every access; it is not cached.
        /// </summary>
        private LevelManager LevelManager => Find.First<LevelManager>();

        /// <summary>
        /// Starts the sequence: the level is in its end (its left-over moves become the level-end
        /// bombs and rockets), no more special items spawn, the frenzy music and the confetti come,
        /// and the level's pool rewards are given.
        /// </summary>
        private void OnLevelEnding(LevelEndSequence sequence)
        {
            // Set before the bombing is initialised.
            level.LevelEnd = true;
            RemoveSpecialItemsFromSpawningPoints();
            TryActivateFrenzyMusic();
            SpawnConfetti();
            // Init receives the full move count, not the count minus charged moves that the frenzy
            // check uses.
            LevelEndBombing?.Init(gameLogic.MovesCount);
            if (LevelEndBombing != null)
            {
                // The bombs and rockets placed are set off; each one going off refreshes the tap logic.
                LevelEndBombing.OnBombExploded += OnBombExploded;
                LevelEndBombing.ClusterList.ForEach(LevelEndBombing.Activate);
            }
            // These are the pool rewards as AccountDelayedActionPoints left them in OnStart.
            LevelEndRewards = gameLogic.PoolRewards;
            GiveRewards(LevelEndRewards);
        }

        /// <summary>
        /// A null entry logs an error and ends the loop, so spawning points after it keep their
        /// spawn flags.
        /// </summary>
        private void RemoveSpecialItemsFromSpawningPoints()
        {
            var spawningPoints = Find.AllWithInterface<SpawningPoint>().ToArray();
            for (var i = 0; i < spawningPoints.Length; i++)
            {
                var sp = spawningPoints[i];
                if(sp == null)
                {
                    Log.Error("Log_Error_LevelDataClientError@Chaos", $"spawning point at index {i} is null!");
                    break;
                }

                if(sp.PowerUp != null)
                    sp.PowerUp.Spawn = false;
                if(sp.SpecialItem != null)
                    sp.SpecialItem.Spawn = false;
                if(sp.XItem != null)
                    sp.XItem.Spawn = false;
            }
        }

        /// <summary>
        /// Does nothing when the persisted points are zero or negative. Otherwise, currency rewards
        /// from any source other than PointsBoard are processed at once and removed. The remaining
        /// currency rewards, which come from PointsBoard, are also removed, and one ActionPoints
        /// reward for the persisted amount is added. Example: points 30 and a pool of gold 50 from
        /// another source, currency 10 from PointsBoard and one item. The gold is processed now,
        /// and the pool ends as the item plus ActionPoints 30 from PointsBoard.
        /// </summary>
        private void AccountDelayedActionPoints(List<QuantifiedReward> poolRewards)
        {
            var points = PersistenceManager.LocalData.PersistedPTSBoard;

            Log.Debug("ActionPointsBoard", $"DelayedActionPoints: {points}");

            if(points <= 0)
                return;

            var rewardFacade = Find.First<RewardFacade>();
            rewardFacade.ProcessRewards(poolRewards.Where(_ => _.Reward is Currency && enums.GameSource.PointsBoard != _.GameSource));
            poolRewards.RemoveAll(_ => _.Reward is Currency && enums.GameSource.PointsBoard != _.GameSource);

            poolRewards.RemoveAll(_ => _.Reward is Currency);
            poolRewards.Add(new QuantifiedReward(new Currency(CurrencyType.ActionPoints), points, enums.GameSource.PointsBoard));
        }

        /// <summary>
        /// The intro frenzy is always deactivated first. Moves are counted as MovesCount minus
        /// MovesCharged; for example, 12 moves with 4 charged gives 8, which passes the threshold
        /// of 5, while 6 with 2 charged gives 4 and stops here.
        /// </summary>
        private void TryActivateFrenzyMusic()
        {
            AudioManager.Instance.DeactivateFrenzy(AudioManager.Instance.AudioFrenzyIntro);

            var moveCount = gameLogic.MovesCount - gameLogic.Scoring.MovesCharged;

            if(moveCount < 5)
                return;

            // The stored flag picks direct frenzy audio; without it, a generated board effect
            // plays for the fixed level-end frenzy time.
            if(PersistenceManager.Local.Get(StorageKeys.UsesFrenzyMusic, false))
            {
                AudioManager.Instance.ActivateFrenzy();
            }
            else
            {
                var boardEffect = boardEffectManager.SpawnGeneratedByLevel<FrenzyMusicBoardEffect>();
                boardEffectManager.AddDurationEffect(boardEffect, FrenzyMusicBoardEffect.FrenzyMusicTimeInLevelEnd);
            }
        }

        #endregion

        /// <summary>
        /// The previous state is captured before the field is overwritten. Listeners add their
        /// tasks to args.Reactions during Invoke, and the method completes only when all of them
        /// do. With no listeners or no added tasks, the wait finishes at once.
        /// </summary>
        private async Task ChangeState(LevelEndState state)
        {
            var args = new LevelEndStateChangedEventArgs { PreviousState = this.state, State = state };
            this.state = state;
            OnStateChanged?.Invoke(this, args);

            await Task.WhenAll(args.Reactions);
        }

        #region End Level Scene Initialization

        private void InvokeFinish()
        {
            // Skipped when nobody listens, since presenting would only raise the event.
            if(OnMoveRewardGoldEarned != null)
            {
                for(var i = 0; i < extraMoveRewards.Count; i++)
                {
                    PresentExtraMoveGoldAmount(extraMoveRewards[i]);
                }
            }
        }

        private void SpawnConfetti()
        {
            // The confetti object is created at a path named after the confetti class, resolved
            // relative to this component.
            new HierarchyPath(nameof(LevelEndConfetti)).Path(this).CreateInHierarchy<LevelEndConfetti>();
        }

        /// <summary>
        /// Each explosion changes the board, so the tap logic updates straight away rather than
        /// waiting for its own update.
        /// </summary>
        private void OnBombExploded(object sender, EventArgs args)
        {
            tapLogic.OnUpdate();
        }

        private void PresentExtraMoveGoldAmount(QuantifiedReward reward)
        {
            // Only currency rewards raise the event, and quantities below 1 raise none.
            if(!(reward.Reward is Currency))
                return;

            var amount = reward.Amount;
            if(amount < 1)
                return;

            // The cast cannot fail because of the type check above.
            var rewardArgs = new CurrencyChangedEventArgs
            {
                Currency = (Currency)reward.Reward,
                Amount = amount
            };

            OnMoveRewardGoldEarned?.Invoke(this, rewardArgs);
        }

        /// <summary>
        /// A null list or a missing reward facade returns before anything is saved. After
        /// processing, reinstall restore is turned off and a save is forced, so the given rewards
        /// are persisted.
        /// </summary>
        private void GiveRewards(IReadOnlyList<QuantifiedReward> rewards)
        {
            if(rewards == null)
                return;

            var rewardFacade = Find.First<RewardFacade>();
            if(rewardFacade == null)
            {
                Log.Error("Log_Error_LevelEndSceneWinError@Chaos", "No RewardFacade component found.");
                return;
            }

            rewardFacade.ProcessRewards(rewards);

            PersistenceManager.LocalData.AllowReinstallRestore = false;
            PersistenceManager.Instance.ForceSave();
        }

        private void OnBoosterReminderClosed(BoosterReminderEventArgs args)
        {
            // Kept for later use by the sequence.
            boosterReminderParams = args;
        }

        #endregion
    }

    /// <summary>
    /// Event data for state changes; listeners start their reactions and add the tasks to Reactions
    /// so that the sender can await them.
    /// </summary>
    public class LevelEndStateChangedEventArgs : ILevelEndStateChangedEventArgs
    {
        /// <summary>
        /// The state that was entered; listeners read it through this property.
        /// </summary>
        public LevelEndState State { get; set; }
        public LevelEndState PreviousState { get; set; }
        /// <summary>
        /// Created empty with each instance, so listeners add to it rather than replace it.
        /// </summary>
        public List<Task> Reactions { get; } = new List<Task>();
    }
}
