/*
 * Keeps a social event's score and feeds it from game callbacks: the abstract base holds the
 * score, its cap and a ScoreChanged stream, while each subclass decides what earns or costs points
 * by hooking level, tile and life events. The event calls OnInit, then ReadTemplate, then OnStart,
 * which attaches general listeners at once and game listeners per level, and OnStop detaches them.
 * Score changes made through AddScore, SubtractScore and SetScore end in one capped add that
 * publishes the new total. CopyProgress and CopyCachedTemplateDataTo carry state from one scoring
 * instance to another.
 */
using System.Linq;
using System.Reactive.Subjects;
using Game.Scripts.Events;
using Game.SocialEvents.TemplateReaders;
using Ixtarex.Logs;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using System.Runtime.CompilerServices;
using Game.DataTables;
using System.Collections.Generic;
using Game.Scripts;
using System;
using System.Reactive.Disposables;
using System.Reactive.Linq;
using Game.Utils;
using Game.Cooldowns;
using Game.Components;
using Game.Levels;

namespace Game.SocialEvents.Scoring
{
	/// <summary>
	/// With opt-in serialization only the members marked JsonProperty are saved (ScoringType,
	/// ScoreGained and the private score field); tuned values come from the template instead.
	/// </summary>
	[JsonObject(MemberSerialization.OptIn)]
	public abstract class EventScoring
	{
		public SocialEvent SocialEvent { [MethodImpl(MethodImplOptions.NoInlining)] private set; get; }

		[JsonProperty("ScoringType")]
		public string ScoringType { [MethodImpl(MethodImplOptions.NoInlining)] private set; get; }

		[EventTuning("_score_type_indicator_tag", SEMTemplateAttribute.EventTemplateType.PlainText)]
		public string ScoreIndicatorTag { [MethodImpl(MethodImplOptions.NoInlining)] private set; get; }

		[EventTuning("_first_time_multiplier", SEMTemplateAttribute.EventTemplateType.Integer)]
		public int ScoreMultiplier { [MethodImpl(MethodImplOptions.NoInlining)] private set; get; }
		/// <summary>
		/// A multiplier of zero or below counts as none; ReadTemplate sets zero when the template
		/// has no Multiplier object.
		/// </summary>
		public bool HasScoreMultiplier { [MethodImpl(MethodImplOptions.NoInlining)] get => ScoreMultiplier > 0; }

		[JsonProperty("ScoreGained")]
		public int ScoreGained { [MethodImpl(MethodImplOptions.NoInlining)] private set; get; }
		/// <summary>
		/// The protected setter writes the field straight through, with no cap and no ScoreChanged
		/// notification, unlike AddScore.
		/// </summary>
		public int Score { [MethodImpl(MethodImplOptions.NoInlining)] protected set => score = value; get => score; }
		/// <summary>
		/// Emits the new total after every AddScore, a zero change included.
		/// </summary>
		public IObservable<int> ScoreChanged { [MethodImpl(MethodImplOptions.NoInlining)] get => scoreChanged; }
		/// <summary>
		/// Write-only cap on the total. The field starts at 0, so until it is set any positive
		/// total AddScore reaches is cut to 0; nothing caps the low side.
		/// </summary>
		public int MaxScore
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			set
			{
				this.maxScore = value;
			}
		}

		private int maxScore;

		private const string kScore = "Score";
		private const string kScoreGained = "ScoreGained";

		private readonly Subject<int> scoreChanged = new Subject<int>();
		private readonly Subject<int> scoreAdded = new Subject<int>();

		[JsonProperty("Score")]
		private int score;
		/// <summary>
		/// Pending total that ConfirmScore applies or drops; in this class only CopyProgress fills
		/// it.
		/// </summary>
		private int? unconfirmedScore;
		private CompositeDisposable disposables;

		[MethodImpl(MethodImplOptions.NoInlining)]
		internal void OnStart()
		{
			AddGeneralListeners();

			// At the event's start, game listeners are attached only for a HappyHoursEvent in game
			// time mode; any event's are when a level starts. OnStop still removes them, so
			// removal must cope with nothing having been added.
			if (SocialEvent is HappyHoursEvent && SocialEvent.EventManager.GameTime.CurrentMode == TimeMode.Game)
				AddGameListeners();
			SocialEvent.EventManager.OnLevelStarted += OnLevelStarted;
		}

		/// <summary>
		/// The game listeners follow the level the player starts; those of an earlier level are
		/// dropped first.
		/// </summary>
		private void OnLevelStarted()
		{
			RemoveGameListeners();
			AddGameListeners();
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		internal void OnStop()
		{
			// Unsubscribed first so no level start can reattach game listeners while they are
			// being removed.
			SocialEvent.EventManager.OnLevelStarted -= OnLevelStarted;
			RemoveGeneralListeners();
			RemoveGameListeners();
		}

		/// <summary>
		/// Must run before OnStart, because every listener method reaches the event manager through
		/// SocialEvent.
		/// </summary>
		[MethodImpl(MethodImplOptions.NoInlining)]
		internal void OnInit(SocialEvent socialEvent, JToken eventJson)
		{
			SocialEvent = socialEvent;
			ScoringType = (string) eventJson["ScoringType"];
		}

		/// <summary>
		/// Reads the Scoring section of the template; without a Multiplier object the multiplier is
		/// set to 0, so HasScoreMultiplier turns false.
		/// </summary>
		[MethodImpl(MethodImplOptions.NoInlining)]
		internal virtual void ReadTemplate(JToken template)
		{
			var json = template["Scoring"];

			ScoreIndicatorTag = (string) json["ScoreTypeIndicatorTag"];

			var multiplier = json["Multiplier"] as JObject;
			if (multiplier is object)
			{
				ScoreMultiplier = (int) multiplier["FirstTimeMult"];
			}
			else
			{
				ScoreMultiplier = 0;
			}
		}

		/// <summary>
		/// Score goes through the protected setter, so the copied value is neither capped nor
		/// announced; the subclass hook runs last.
		/// </summary>
		[MethodImpl(MethodImplOptions.NoInlining)]
		internal void CopyProgress(EventScoring other)
		{
			Score = other.Score;
			ScoreGained = other.ScoreGained;

			unconfirmedScore = other.unconfirmedScore;
			CopyProgressFrom(other);
		}

		/// <summary>
		/// Both branches end in the same capped add: with calculateChange false, SetScore(score +
		/// 5) works out a delta of 5 and calls back here with calculateChange true. Example with
		/// maxScore 10 and score 8: adding 5 makes 13, clamped to 10, and 10 is published.
		/// </summary>
		[MethodImpl(MethodImplOptions.NoInlining)]
		public void AddScore(int addedScore, bool calculateChange = true, bool calculateMultiplier = true)
		{
			int scoreChange = addedScore;

			if (calculateChange)
			{
				scoreAdded.OnNext(scoreChange);

				this.score += scoreChange;
				if (this.score > this.maxScore)
					this.score = this.maxScore;
				scoreChanged.OnNext(this.score);
			}
			else
			{
				SetScore(score + scoreChange);
			}
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public void SubtractScore(int decreaseBy, bool calculateChange = true)
		{
			var increaseBy = -decreaseBy;

			// A negative argument trips both warnings below and raises the score, so
			// SubtractScore(-3) adds 3; zero or a positive value logs nothing.
			if (increaseBy > 0)
			{
				Log.Warning(nameof(Game),
					$"Subtracting a positive score. This will actually increase the score! {increaseBy}.");
			}

			if (decreaseBy < 0)
			{
				Log.Warning(nameof(Game),
					$"Subtracting a negative score. This will actually decrease the score! {decreaseBy}.");
			}

			AddScore(increaseBy, calculateChange);
		}

		/// <summary>
		/// Turned into a delta so AddScore's cap and notification apply: with score 4, SetScore(9)
		/// adds 5.
		/// </summary>
		[MethodImpl(MethodImplOptions.NoInlining)]
		public void SetScore(int newScore, bool calculateChange = true)
		{
			var increaseBy = newScore - score;
			AddScore(increaseBy, calculateChange);
		}

		/// <summary>
		/// Accepting moves the score to the pending value through AddScore, so it is capped and
		/// announced, and returns at once when nothing is pending. Rejecting writes the pending
		/// value, if any, straight into the field without cap or notification. Either way the
		/// pending value is cleared.
		/// </summary>
		[MethodImpl(MethodImplOptions.NoInlining)]
		public void ConfirmScore(bool confirmed)
		{
			if (confirmed)
			{
				if (!unconfirmedScore.HasValue)
					return;

				var diff = unconfirmedScore.Value - score;
				AddScore(diff);
				unconfirmedScore = null;
			}
			else
			{
				score = unconfirmedScore ?? score;
				unconfirmedScore = null;
			}
		}

		/// <summary>
		/// Subclass hooks; the base versions do nothing. General listeners live from OnStart to
		/// OnStop, game listeners are swapped at each level start.
		/// </summary>
		[MethodImpl(MethodImplOptions.NoInlining)]
		protected virtual void AddGeneralListeners()
		{
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		protected virtual void RemoveGeneralListeners()
		{
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		protected virtual void AddGameListeners()
		{
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		protected virtual void RemoveGameListeners()
		{
		}

		/// <summary>
		/// Called last by CopyProgress for progress a subclass keeps itself.
		/// </summary>
		[MethodImpl(MethodImplOptions.NoInlining)]
		protected virtual void CopyProgressFrom(EventScoring other)
		{
		}

		/// <summary>
		/// Copies the values of the named properties to the other scoring: template values that an
		/// event hands on to the next run of itself.
		/// </summary>
		public void CopyCachedTemplateDataTo(List<string> propertyNames, EventScoring other)
		{
			foreach (string propertyName in propertyNames)
			{
				// The property is looked up on this object's type and applied to other, so other
				// must have it too; a name that matches no public property gives null and the
				// check below throws.
				var property = GetType().GetProperty(propertyName);
				// A computed one (HasScoreMultiplier) has no setter: it follows what it is computed from.
				if (property.CanWrite)
					property.SetValue(other, property.GetValue(this));
			}
		}
	}

	/// <summary>
	/// Scores one point for each configured power-up tile spawned during a level, paid only when
	/// that level is won.
	/// </summary>
	public class GeneratePowerupScoring : EventScoring
	{
		private string powerUpTypeToGenerate;
		private EventManager eventManager;

		[EventTuning("_powerup_type_to_generate", SEMTemplateAttribute.EventTemplateType.PlainText)]
		public string PowerUpTypeToGenerate
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			private set
			{
				powerUpTypeToGenerate = value;
				// Comma-separated list with each entry trimmed: "a, b" gives a and b, and null
				// gives a single empty entry.
				PowerUpTypesToGenerate = (value ?? string.Empty).Split(',').Select(type => type.Trim()).ToList();
			}
			get => powerUpTypeToGenerate;
		}

		public IEnumerable<string> PowerUpTypesToGenerate { [MethodImpl(MethodImplOptions.NoInlining)] private set; get; }

		public int UnaccountedScore { [MethodImpl(MethodImplOptions.NoInlining)] private set; get; }

		[MethodImpl(MethodImplOptions.NoInlining)]
		protected override void AddGameListeners()
		{
			base.AddGameListeners();

			// Spawn hooks are attached only for an operational level manager; the unconditional
			// removal below is harmless, since removing a delegate that was never added does
			// nothing.
			if (SocialEvent.EventManager.LevelManager.IsOperational)
			{
				SocialEvent.EventManager.LevelManager.OperationalEarlySpawnFunction += RewardSpawned;
				SocialEvent.EventManager.LevelManager.OperationalLateSpawnFunction += RewardSpawned;
			}
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		protected override void RemoveGameListeners()
		{
			base.RemoveGameListeners();

			SocialEvent.EventManager.LevelManager.OperationalEarlySpawnFunction -= RewardSpawned;
			SocialEvent.EventManager.LevelManager.OperationalLateSpawnFunction -= RewardSpawned;
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		private void RewardSpawned(Tile rewardTile)
		{
			// Each match adds another LevelFinished subscription and one pending point. With three
			// matches the three handlers all run in the one finish raise: the first adds 3, the
			// others add 0, and each removes one copy.
			if (rewardTile.IsPowerup && PowerUpTypesToGenerate.Contains(rewardTile.Tag))
			{
				SocialEvent.EventManager.OnLevelFinished += LevelFinished;
				UnaccountedScore++;
			}
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		private void LevelFinished(object sender, LevelFinishedEventArgs args)
		{
			SocialEvent.EventManager.OnLevelFinished -= LevelFinished;

			// A lost level forfeits the pending points.
			if (!args.Success)
			{
				UnaccountedScore = 0;
				return;
			}

			AddScore(UnaccountedScore);

			UnaccountedScore = 0;
		}
	}

	/// <summary>
	/// Keeps its base's point per won level but turns the consecutive-result hook into a no-op.
	/// </summary>
	public class BattlePassProgressLevelCompleteScoring : LevelCompleteScoring
	{
		[MethodImpl(MethodImplOptions.NoInlining)]
		protected override void OnConsecutiveChanged(bool success)
		{
		}

		/// <summary>
		/// The tag of the collectible the pass counts, how many of it the current level collected,
		/// and whether the player may get the first-time multiplier.
		/// </summary>
		public string CollectibleTag { private set; get; }
		public int CollectedAmountInLevel { private set; get; }
		public bool IsEligibleForMultiplier { private set; get; }
	}

	/// <summary>
	/// Takes a point back on each loss; with no lower cap a score of 0 goes to -1.
	/// </summary>
	public class DegradingLevelCompleteScoring : LevelCompleteScoring
	{
		[MethodImpl(MethodImplOptions.NoInlining)]
		protected override void OnLevelLost()
		{
			SubtractScore(1);
		}
	}

	/// <summary>
	/// Counts won levels: a success adds one point and then calls OnLevelWon, a failure calls
	/// OnLevelLost, and OnConsecutiveChanged follows either way, after the score has moved.
	/// </summary>
	public class LevelCompleteScoring : EventScoring
	{
		[MethodImpl(MethodImplOptions.NoInlining)]
		protected override void AddGeneralListeners()
		{
			// Attached at event start rather than per level, so every finish is counted whichever
			// level is played.
			SocialEvent.EventManager.OnLevelFinished += LevelFinished;
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		protected override void RemoveGeneralListeners()
		{
			SocialEvent.EventManager.OnLevelFinished -= LevelFinished;
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		protected override void CopyProgressFrom(EventScoring other)
		{
			// Only checks the type; the score itself was already copied by CopyProgress.
			if (!(other is LevelCompleteScoring levelCompleteScoring))
			{
				Log.Error(nameof(Game), "Trying to copy progress to an incompatible scoring");
				return;
			}
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		private void LevelFinished(object sender, LevelFinishedEventArgs args)
		{
			if (args.Success)
			{
				AddScore(1);
				OnLevelWon();
			}
			else
			{
				OnLevelLost();
			}

			OnConsecutiveChanged(args.Success);
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		protected virtual void OnLevelWon()
		{
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		protected virtual void OnLevelLost()
		{
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		protected virtual void OnConsecutiveChanged(bool success)
		{
		}
	}

	/// <summary>
	/// A single loss wipes the score: on a score of 7, SetScore(0) adds -7 and publishes 0.
	/// </summary>
	public class ResetingLevelCompleteScoring : LevelCompleteScoring
	{
		[MethodImpl(MethodImplOptions.NoInlining)]
		protected override void OnLevelLost()
		{
			SetScore(0);
		}
	}

	/// <summary>
	/// Gives the event its own lives: a won level scores a point, a lost one costs a life, and the
	/// loss that empties them starts a cooldown of ResetTime after which lives refill to the
	/// maximum. The cooldown is held by this scoring's CooldownManager and by the event manager's,
	/// under the event name plus "_lifeCooldown".
	/// </summary>
	public class TrialBasedLevelCompleteScoring : EventScoring
	{
		[EventTuning("_number_of_tries", SEMTemplateAttribute.EventTemplateType.Integer)]
		public int NumberOfTries { [MethodImpl(MethodImplOptions.NoInlining)] private set; get; }

		[EventTuning("_reset_time", SEMTemplateAttribute.EventTemplateType.Time)]
		public TimeSpan ResetTime { [MethodImpl(MethodImplOptions.NoInlining)] private set; get; }

		[JsonProperty("Cooldown")]
		public Cooldown LifeCooldown { [MethodImpl(MethodImplOptions.NoInlining)] private set => lifeCooldown = value; get => lifeCooldown; }

		[JsonProperty("RunNum")]
		public int RunNum { [MethodImpl(MethodImplOptions.NoInlining)] private set; get; }

		[JsonProperty("ConsecutiveLosses")]
		public int ConsecutiveLosses { [MethodImpl(MethodImplOptions.NoInlining)] set; get; }

		private LazyDisposable<CompositeDisposable> gameDisposables;
		private LazyDisposable<CompositeDisposable> generalDisposables;
		private Cooldown lifeCooldown;
		private Ixtarex.Engine.World World
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			get;
		}
		private EventManager EventManager
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			get;
		}
		private CooldownManager CooldownManager
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			get;
		}
		private TimeManager TimeManager
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			get;
		}
		private LifeManager LifeManager
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			get;
		}
		/// <summary>
		/// Looked up on every access rather than stored.
		/// </summary>
		private Economy CurrencyManager
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			get => Find.First<Economy>();
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		protected override void AddGeneralListeners()
		{
			generalDisposables.Value.Add(
				LifeManager.LifeLost.Subscribe(
					_ => {
						// Only the loss that empties the lives starts the cooldown.
						if (LifeManager.Lives == 0)
							StartCooldown();
					}
				)
			);

			generalDisposables.Value.Add(
				LifeManager.LifeWon.Subscribe(
					_ => {
						this.ConsecutiveLosses = 0;
					}
				)
			);

			{
				// Reconciles the saved LifeCooldown with the one the event's manager holds under
				// the same name. With both present the later end wins: a later saved one is
				// registered again and pushed to the event manager, otherwise the event's is
				// adopted. With only the event's it is adopted; with only the saved one it is
				// registered in both managers; with neither nothing changes.
				var eventLifeCooldown = EventManager.CooldownManager.GetCooldown(SocialEvent.Name + "_lifeCooldown");
				var dirtyLifeCooldown = false;

				if (eventLifeCooldown is object)
				{
					if (LifeCooldown is object)
					{
						if (LifeCooldown.EndTime > eventLifeCooldown.EndTime)
						{
							LifeCooldown.Dispose();
							CooldownManager.AddCooldown(LifeCooldown);
							dirtyLifeCooldown = true;
						}
						else
						{
							LifeCooldown = eventLifeCooldown;
						}
					}
					else
					{
						LifeCooldown = eventLifeCooldown;
					}
				}
				else
				{
					if (LifeCooldown is object)
					{
						CooldownManager.AddCooldown(LifeCooldown);
						dirtyLifeCooldown = true;
					}
				}

				if (dirtyLifeCooldown)
					EventManager.CooldownManager.AddCooldown(LifeCooldown);
			}

			// Each cooldown published under that name becomes the current one and gets the refill
			// handler attached.
			generalDisposables.Value.Add(
				Cooldown.FromObservable(EventManager.CooldownManager, SocialEvent.Name + "_lifeCooldown")
					.Subscribe(
						cooldown => {
							LifeCooldown = cooldown;
							cooldown.Fired += CooldownEnded;
						}
					)
			);

			// Keeps the life count in step with the Lives currency.
			generalDisposables.Value.Add(
				CurrencyManager.CurrencyAmountChanged.Where(newValue => newValue == CurrencyType.Lives)
					.Subscribe(newValue => { LifeManager.Lives = CurrencyManager.GetLives(); })
			);

			// Gaining infinite lives drops any running cooldown without refilling.
			generalDisposables.Value.Add(
				LifeManager.InfiniteLivesDelta
					.Where(_ => LifeManager.HasInfiniteLives)
					.Subscribe(
						_ => {
							LifeCooldown?.Dispose();
							LifeCooldown = null;
						}
					)
			);

			// Initial sync so the life count is right before the first currency change arrives.
			LifeManager.Lives = CurrencyManager.GetLives();
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		protected override void AddGameListeners()
		{
			gameDisposables.Value.Add(
				SocialEvent.Success.Where(success => success)
					.Subscribe(_ => AddScore(1))
			);

			gameDisposables.Value.Add(
				SocialEvent.LevelComplete.Subscribe(
					args => {
						// Only a loss costs a life; a won level's point comes from the Success
						// subscription above.
						if (!args.Success)
							LifeManager.Lives--;

						UpdateConsecutiveLosses(args.Success);
					}
				)
			);
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		private void UpdateConsecutiveLosses(bool success)
		{
			// Example: loss, loss gives 2, and a win then gives 0.
			if (success) ConsecutiveLosses = 0;
			else ConsecutiveLosses++;
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		protected override void RemoveGameListeners()
		{
			// Disposes the whole group of game subscriptions at once; OnStop and every level start
			// go through here.
			gameDisposables.Dispose();
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		protected override void RemoveGeneralListeners()
		{
			// The refill handler is taken off the current cooldown before the subscriptions go, so
			// a cooldown that fires after OnStop no longer refills lives.
			if (LifeCooldown is object)
				LifeCooldown.Fired -= CooldownEnded;
			generalDisposables.Dispose();
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		private void StartCooldown()
		{
			// Runs for ResetTime from the current game time and is registered in both managers, so
			// the event manager still holds it for reconciliation at the next start.
			LifeCooldown = new Cooldown(SocialEvent.Name + "_lifeCooldown", ResetTime);
			LifeCooldown.Fired += CooldownEnded;
			LifeCooldown.Start(TimeManager.Now);
			CooldownManager.AddCooldown(LifeCooldown);
			EventManager.CooldownManager.AddCooldown(LifeCooldown);
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		private void CooldownEnded()
		{
			LifeCooldown.Fired -= CooldownEnded;
			CooldownManager.RemoveCooldown(LifeCooldown.name);
			EventManager.CooldownManager.RemoveCooldown(LifeCooldown.name);
			LifeCooldown = null;

			LifeManager.Lives = LifeManager.MaxLifeNum;
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public void RefillLives()
		{
			// With no cooldown running the lives are left as they are.
			if (LifeCooldown is object)
				CooldownEnded();
		}
	}

	public partial class TileCollectScoring : EventScoring
	{
		/// <summary>
		/// Tag a collected tile must carry to be counted.
		/// </summary>
		[EventTuning("_tag_to_collect", SEMTemplateAttribute.EventTemplateType.PlainText)]
		public string TagToCollect { [MethodImpl(MethodImplOptions.NoInlining)] private set; get; }

		public int UnaccountedTokens { [MethodImpl(MethodImplOptions.NoInlining)] private set; get; }

		[MethodImpl(MethodImplOptions.NoInlining)]
		protected override void AddGameListeners()
		{
			base.AddGameListeners();

			LevelManager levelManager = SocialEvent.EventManager.LevelManager;
			if (levelManager.IsOperational)
			{
				levelManager.OperationalEarlySpawnFunction += OnTileSpawned;
				levelManager.OperationalLateSpawnFunction += OnTileSpawned;

				SocialEvent.EventManager.OnClusterCollected += OnMatchFinished;
				SocialEvent.EventManager.OnTileCollected += OnTileCollected;
			}
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		protected override void RemoveGameListeners()
		{
			LevelManager levelManager = SocialEvent.EventManager.LevelManager;
			// Removal runs only while the level manager is operational, the same condition under
			// which the handlers were added.
			if (levelManager.IsOperational)
			{
				levelManager.OperationalEarlySpawnFunction -= OnTileSpawned;
				levelManager.OperationalLateSpawnFunction -= OnTileSpawned;

				SocialEvent.EventManager.OnClusterCollected -= OnMatchFinished;
				SocialEvent.EventManager.OnTileCollected -= OnTileCollected;
			}
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		protected override void CopyProgressFrom(EventScoring other)
		{
			if (!(other is TileCollectScoring scoring))
			{
				Log.Error(nameof(Game), "Trying to copy progress to an incompatible scoring");
				return;
			}
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		private void OnConsecutiveChanged(bool success)
		{
			//player failed the previous level
			if (!success)
				UnaccountedTokens++;
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		private void OnTileCollected(Tile tile, bool replaced)
		{
			// Tiles collected by replacement are not counted.
			if (replaced)
			{
				return;
			}

			var eventTagToCollect =
				TagToCollect;
			bool isTagRelevant = tile.HaveTag(eventTagToCollect);

			if (!isTagRelevant)
				return;

			UnaccountedTokens++;
		}
	}
}
