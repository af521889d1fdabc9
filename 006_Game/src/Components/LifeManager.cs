/*
 * Tracks the player's regular and infinite lives, queues timed regeneration entries and keeps them
 * in the component's save data. OnStart reconciles losses recorded in saved data, hooks the level
 * start and finish events, and merges the life-gained and life-consumed events into
 * LifeAmountChanged. GainLife and LoseLife change counts through LevelManager, raise events, send
 * tracking and then call UpdateLifeGenerationTime, which queues or drops entries in
 * PersistentData.Life.Next. OnUpdate releases entries whose regeneration time has passed for every
 * life type, and the Lives setter goes through the same gain and loss methods.
 */
namespace Game.Components
{
	using SaveData;
	using System;
	using DataTables;
	using Ixtarex.Engine.UI.Diagnostics;
	using Ixtarex.Engine;
	using Levels;
	using Rewards;
	using Tracking;
	using Tracking.DataClasses;
	using Scripts.Events;
	using System.Linq;
	using System.Reactive.Linq;
	using Ixtarex.Util;
	using Ixtarex.Engine.UI;
	using Tutorials;

	public class LifeManager : PermanentComponent<LifeManagerSaveData>, IRewardManager
	{
		/// <summary>
		/// Reward data carried by a mission. Minutes sets how long infinite lives last, Id goes to
		/// the reward screen, and a Minutes of 0 makes a failed level cost a regular life instead.
		/// </summary>
		public class InfiniteLivesItemTimeData : IReward
		{
			public string Id { get; set; }
			public long Minutes { get; set; }
			public CurrencyType Type { private get; set; }
		}

		/// <summary>
		/// When true, OnLevelStarted skips the out-of-lives shop popup.
		/// </summary>
		[Debug("Debug")]
		public static bool CanAlwaysPlay { private get; set; }

		public IObservable<CurrencyType> LifeAmountChanged { get; private set; }

		private EventManager EventManager => GameObject.Find<EventManager>();
		private PlayerSave PlayerSave => GameObject.Find<PlayerSave>();
		private SideProgress.SideProgressManager SideProgressManager => GameObject.Find<SideProgress.SideProgressManager>();
		private Scripts.Level Level => GameObject.Find<Scripts.Level>();
		private TutorialManager TutorialManager => GameObject.Find<TutorialManager>();
		private GameTrackingComponent GameTrackingComponent => GameObject.Find<GameTrackingComponent>();

		private TimeManager TimeManager => GameObject.Find<TimeManager>();
		private Economy Economy => GameObject.Find<Economy>();
		private LevelManager LevelManager => GameObject.Find<LevelManager>();
		private EconomyDataTable EconomyDataTable => SharedData.Balance<EconomyBalanceData>().EconomyDataTable;

		/// <summary>
		/// Set on each finish that is not a revive and not after finished side progress; it is true
		/// only for event levels.
		/// </summary>
		public static bool ShowRefillLivesReward;

		/// <summary>
		/// The lives' own saved data, and writing it.
		/// </summary>
		private LifeManagerSaveData PersistentData => SaveData;

		/// <summary>
		/// Marks the save data dirty under this component's serialized name so the persistence
		/// layer writes it.
		/// </summary>
		private void PersistentDataSave() => persistence.MarkAsDirty(SerializedName, true);

		public override void OnStart()
		{
			base.OnStart();
			// A nonzero loss count in saved data is reconciled before the event handlers are
			// hooked.
			if (PersistentData.Life.WasLossOccured != 0)
				AccountForLivesLost();
			EventManager.OnLevelFinished += OnLevelFinish;
			EventManager.OnLevelStarted += OnLevelStarted;

			// Each inner observable registers its listener when subscribed. For any life-type
			// currency, both emit the saved Life's ToCurrencyType rather than the type carried by
			// the event.
			LifeAmountChanged = Observable.Merge(Observable.Create<CurrencyType>(observer =>
				EventManager.EventRegistrator.RegisterListener(EventManager.Life.OnLifeGained, args =>
				{
					if (args.CurrencyType.IsAnyLifeType())
						observer.OnNext(PersistentData.Life.ToCurrencyType());
				})), Observable.Create<CurrencyType>(observer =>
				EventManager.EventRegistrator.RegisterListener(EventManager.Life.OnLifeConsumed, args =>
				{
					if (args.CurrencyType.IsAnyLifeType())
						observer.OnNext(PersistentData.Life.ToCurrencyType());
				}
			)));
		}

		private void AccountForLivesLost()
		{
			var lifeType = PersistentData.Life.LossOccurenceDataStructureLifeType;
			var livesLoss = PersistentData.Life.WasLossOccured;
			
			// gained lives at back of queue
			if (PersistentData.Life.LifeGenerationStartTime.TotalMinutes > 0 && PersistentData.Life.Next.Any())
			{
				// Moves the head entry to the back, delayed by the loss count in minutes: with 2
				// losses, an entry due at T re-enters due at T plus 2 minutes.
				var nextTimedata = PersistentData.Life.Next.Dequeue();
				PersistentData.Life.Next.Enqueue(new DateTimeOffsetWrapper(nextTimedata.DateTime.AddMinutes(PersistentData.Life.WasLossOccured), nextTimedata.Amount));
			}

			// left is the refill time times the lives missing below the maximum, minus the time
			// remaining to the next life, plus the refill time times any lives above the maximum
			// plus one. With a refill of 60000 ms, a maximum of 5, 3 lives and 20 s remaining,
			// that is 120 s − 20 s + 0 = 100 s.
			var left = TimeSpan.FromMilliseconds(Math.Max(SharedData.Get<GenericDevelopmentParameters>().LivesRefillTime * (double)(SharedData.Get<GenericDevelopmentParameters>().LivesRefillMaximum - LevelManager.GetPlayerLives(lifeType)), 0)).Subtract(
					PersistentData.Life.RemainingBeforeGeneratingNextLife).Add(
					TimeSpan.FromMilliseconds(SharedData.Get<GenericDevelopmentParameters>().LivesRefillTime * Math.Max(LevelManager.GetPlayerLives(lifeType) - 1 - SharedData.Get<GenericDevelopmentParameters>().LivesRefillMaximum, 0)));
			var till = TimeManager.Now.Add(left);
			// If the head entry is due at or after the projected full-refill time, it is queued
			// again as due now.
			if (left.TotalMilliseconds > 0 && PersistentData.Life.Next.Any())
			{
				var nextEntry = PersistentData.Life.Next.Peek();
				if (nextEntry.DateTime >= till)
				{
					PersistentData.Life.Next.Dequeue();
					PersistentData.Life.Next.Enqueue(new DateTimeOffsetWrapper(TimeManager.Now, nextEntry.Amount));
				}
			}

			// next lives only atatched if they can give a life
			var pendingGain = PersistentData.Life.Next.Where(n => n.DateTime <= till)
				                                     .TakeWhile(n => LevelManager.GetPlayerLives(lifeType) + n.Amount <=
				                                                     SharedData.Get<GenericDevelopmentParameters>().LivesRefillMaximum)
				                                     .Sum(n => n.Amount);
			var currentLives = LevelManager.GetPlayerLives(lifeType);
			// Adds the unmatched losses modulo the current lives: a loss of 4, a pending gain of 1
			// and 2 lives add 3 % 2 = 1. The guard on zero lives keeps the modulo from dividing by
			// zero.
			if (currentLives > 0 && livesLoss > pendingGain)
				PersistentData.Life.WasLossOccured += (uint)(livesLoss - pendingGain) % currentLives;

			// Rebuilds the queue sorted by due time, since the moves above can leave it out of
			// order.
			var tempList = PersistentData.Life.Next.ToList();
			PersistentData.Life.Next.Clear();
			tempList.OrderBy(n => n.DateTime).ForEach(n=>PersistentData.Life.Next.Enqueue(n));

			// Resets the tracked loss type to regular lives and stamps the update time;
			// WasLossOccured itself is not cleared here.
			PersistentData.Life.LossOccurenceDataStructureLifeType = CurrencyType.Life;
			PersistentData.Life.LastUpdateTime = TimeManager.Now;
		}

		public override void OnStop()
		{
			EventManager.OnLevelFinished -= OnLevelFinish;
			EventManager.OnLevelStarted -= OnLevelStarted;
			base.OnStop();
		}

		private void OnLevelStarted()
		{
			var lifeData = LevelManager.GetPlayerCurrencyData(CurrencyType.Life);
			// With no regular lives and no queued entry of positive amount, the level closes and
			// the life shop opens.
			if (!CanAlwaysPlay && lifeData.Amount <= 0 &&
				PersistentData.Life.Next.All(n => n.Amount <= 0))
			{
				Level.CloseAll();
				PlayUIScreenAction.Start(UIScreenHandlers.Shop(DLCScreenType.Vouchers, UIPopupType.LifeShopPopup));
				
				// Sound feedback
				SoundManager.CreateSoundEffect(Constants.Sounds.PopupSound).Play();
			}

			// Only when no loss is recorded, this grants the first entry whose time plus
			// TimeSinceLastLifeLost has passed, then dequeues the head of the queue and stops.
			if (PersistentData.Life.WasLossOccured == 0)
			{
				foreach (var tuple in PersistentData.Life.Next.ToList())
				{
					if (tuple.DateTime + PersistentData.Life.TimeSinceLastLifeLost > TimeManager.Now)
						continue;

					GainLife(CurrencyType.Life, tuple.Amount);
					PersistentData.Life.Next.Dequeue();
					break;
				}
			}
		}

		public void OnLevelFinish(object sender, LevelFinishedEventArgs args)
		{
			if (args.HasRevived)
				return;
				
			if (SideProgressManager.IsFinished)
				return;

			// A failure costs a life unless the new-player tutorial is on and a tutorial is
			// currently running.
			if (!SharedData.Get<GenericDevelopmentParameters>()
								.NewPlayerTutorialActive || TutorialManager.CurrentTutorial == null)
			{
				if (!args.Success)
				{
					var infiniteLivesItemTimeData = args.MissionDataTable.InfiniteLivesItemTimeData;
					// A Minutes of 0 costs one regular life, tracked with the LevelFail origin;
					// any other value grants infinite lives instead.
					if (infiniteLivesItemTimeData.Minutes == 0)
					{
						LoseLife(CurrencyType.Life, trackingArgsModifyCallback: trackingArgs =>
						{
							trackingArgs.ConsumingOrigin = ConsumingOrigin.LevelFail;
						});
					}
					else
					{
						AddInfiniteLives(infiniteLivesItemTimeData);
					}
				}
			}

			ShowRefillLivesReward = Level.LevelType == LevelType.Event;
			// Set on every finish that passes the first two checks, whether the level succeeded or
			// failed.
			StartScreenSE.LostLive = true;
		}

		private void AddInfiniteLives(InfiniteLivesItemTimeData infiniteLivesItem)
		{
			CurrencyType lifeType = (CurrencyType) Enum.Parse(typeof(CurrencyType),
				infiniteLivesItem.Minutes > 0 ? "InfiniteLife" : "InfiniteLife");
				// Minutes is cast to int for the TimeSpan. The level then closes and the reward
				// screen opens with the item's Id.
				TimeSpan time = new TimeSpan(0, (int) infiniteLivesItem.Minutes, 0);
				LevelManager.AddInfiniteLives(lifeType, time);
				Level.CloseAll();
				PlayUIScreenAction.Start(UIScreenHandlers.InfiniteLivesRewardScreen(infiniteLivesItem.Id));
		}

		public void GainLife(CurrencyType lifeType, long amount = 1, Action<CurrencyItemIncomeArgs> trackingArgsModifyCallback = null)
		{
			var lifeData = LevelManager.GetPlayerCurrencyData(lifeType);
			// The gain is capped at the room left below the limit: with a limit of 5, 4 lives held
			// and an amount of 3, only 1 is gained. UpdateLifeGenerationTime still receives the
			// full requested amount.
			var lifeGainAmount = Math.Min(amount, lifeData.Limit - lifeData.Amount);
			if (lifeGainAmount > 0)
			{
				EventManager.Life.LifeGained(lifeType, lifeGainAmount);
				LevelManager.SetPlayerLives(lifeType , LevelManager.GetPlayerLives(lifeType) + lifeGainAmount);
				PersistentDataSave();
				GameTrackingComponent.CurrencyIncome(trackingArgs =>
				{
					trackingArgs.CurrencyAmountObtained = lifeGainAmount;
					trackingArgs.CurrencyAmountBalance = LevelManager.GetPlayerLives(lifeType);
					trackingArgs.ObtainingOrigin = (ObtainingOrigin)GameTrackingComponent.ActionOrigin;
					trackingArgs.CurrencyType = (GameTracking.Life)(int)lifeType;
					trackingArgsModifyCallback?.Invoke(trackingArgs);
				});
			}

			UpdateLifeGenerationTime(lifeType, lifeData, amount);
		}

		public void LoseLife(CurrencyType lifeType, long amount = 1, Action<CurrencySpentArgs> trackingArgsModifyCallback = null)
		{
			var lifeData = LevelManager.GetPlayerCurrencyData(lifeType);
			// The loss is capped at the current lives: with 1 life and an amount of 3, only 1 is
			// lost, but UpdateLifeGenerationTime receives −3.
			var lifeConsumeAmount = Math.Min(amount, LevelManager.GetPlayerLives(lifeType));
			if (lifeConsumeAmount > 0)
			{
				EventManager.Life.LifeConsumed(lifeType, lifeConsumeAmount);
				LevelManager.SetPlayerLives(lifeType, LevelManager.GetPlayerLives(lifeType) - lifeConsumeAmount);
				
				GameTrackingComponent.CurrencySpent(trackingArgs =>
				{
					trackingArgs.CurrencyAmountSpent = lifeConsumeAmount;
					trackingArgs.CurrencyAmountBalance = LevelManager.GetPlayerLives(lifeType);
					trackingArgs.ConsumingOrigin = (ConsumingOrigin) GameTrackingComponent.ActionOrigin;
					trackingArgs.CurrencyType = (GameTracking.Life) (int) lifeType;
					trackingArgsModifyCallback?.Invoke(trackingArgs);
				});
				
				PersistentDataSave();
			}

			UpdateLifeGenerationTime(lifeType, lifeData, -amount);
		}

		public override void OnUpdate()
		{
			// Updates every CurrencyType for which IsAnyLifeType holds, then stamps
			// LastUpdateTime. UpdateLife measures the time since that stamp, so the stamp must
			// come afterwards.
			foreach (CurrencyType lifeType in Enum.GetValues(typeof(CurrencyType))
				.Cast<CurrencyType>()
				.Where(lifeType => lifeType.IsAnyLifeType()))
				UpdateLife(lifeType);

			PersistentData.Life.LastUpdateTime = TimeManager.Now;
		}

		private void UpdateLife(CurrencyType lifeType)
		{
			var lifeData = LevelManager.GetPlayerCurrencyData(lifeType);
			// A single queue serves every life type.
			if (PersistentData.Life.Next.Any(d => d.Amount != 0))
			{
				var lifeGenerationTime = TimeSpan.FromMilliseconds(EconomyDataTable.LifeDataTable.RegenerationTime);

				var lifeGainAmount = 0;
				// Works from the head of the queue, where each entry comes due one regeneration
				// time after its stamp. Due entries are removed, and while the lives stay below
				// the limit their amounts add to the gain.
				while (PersistentData.Life.Next.Any(d => d.Amount != 0))
				{
					var entry = PersistentData.Life.Next.Peek();
					var newDateTime = new DateTimeOffsetWrapper(entry.DateTime.AddMilliseconds(lifeGenerationTime.TotalMilliseconds), entry.Amount);
					if (newDateTime != null)
					{
						if (newDateTime > TimeManager.Now)
						{
							// next in future
							PersistentData.Life.RemainingBeforeGeneratingNextLife =
								lifeGenerationTime - (TimeManager.Now - (newDateTime - lifeGenerationTime));
							break;
						}

						PersistentData.Life.Next.Dequeue();
						if (lifeData.Amount + lifeGainAmount < lifeData.Limit)
						{
							lifeGainAmount += entry.Amount;
							PersistentData.Life.RemainingBeforeGeneratingNextLife -=
								lifeGenerationTime - (TimeManager.Now - newDateTime);
						}
						else
						{
							PersistentData.Life.RemainingBeforeGeneratingNextLife -=
								lifeGenerationTime - (TimeManager.Now - newDateTime) - lifeGenerationTime;
						}
					}
				}

				if (lifeGainAmount > 0)
					GainLife(lifeType, lifeGainAmount, trackingArgs => { trackingArgs.RewardName = "LifeRegeneration"; });
			}

			// At or above the limit, the timers reset only for the type that last recorded a loss.
			if (LevelManager.GetPlayerLives(lifeType) >= lifeData.Limit && PersistentData.Life.LossOccurenceDataStructureLifeType == lifeType)
			{
				PersistentData.Life.RemainingBeforeGeneratingNextLife = TimeSpan.Zero;
				PersistentData.Life.TimeSinceLastLifeLost = TimeSpan.Zero;
				PersistentData.Life.LifeGenerationStartTime = TimeSpan.Zero;
			}
			
			// When this type is below its limit while the other kind, regular or infinite, holds
			// this type's limit, this type becomes the tracked loss type and the time since the
			// last update is added to LifeGenerationStartTime.
			if (LevelManager.GetPlayerLives(lifeType) < lifeData.Limit &&
			    LevelManager.GetPlayerLives(lifeType.IsInfinite() ? CurrencyType.Life : CurrencyType.InfiniteLife) ==
			    lifeData.Limit)
			{
				PersistentData.Life.LossOccurenceDataStructureLifeType = lifeType;
				PersistentData.Life.TimeSinceLastLifeLost = TimeManager.Now - PersistentData.Life.LastUpdateTime;
				PersistentData.Life.LifeGenerationStartTime += PersistentData.Life.TimeSinceLastLifeLost;
			}
		}

		/// <summary>
		/// At or above the limit, one pending entry is dropped for the tracked type. Below it, a
		/// loss adds to the loss count, zeroed for regular lives while any infinite lives remain,
		/// and a gain or a loss queues one entry of 1 per unit, stamped now, that comes back one
		/// regeneration time later. &lt;= compares enum order.
		/// </summary>
		private void UpdateLifeGenerationTime(CurrencyType lifeType, CurrencyData lifeData, long gain)
		{
			if (LevelManager.GetPlayerLives(lifeType) >= lifeData.Limit)
			{
				if (PersistentData.Life.LossOccurenceDataStructureLifeType == lifeType)
				{
					if (PersistentData.Life.Next.Any())
						PersistentData.Life.Next.Dequeue();
				}
			}
			else
			{
				if (PersistentData.Life.LossOccurenceDataStructureLifeType <= lifeType)
				{
					if (gain < 0)
					{
						if (lifeType == CurrencyType.Life && LevelManager.GetPlayerLives(CurrencyType.InfiniteLife) > 0)
							gain = 0;
						PersistentData.Life.WasLossOccured += (uint) Math.Abs(gain);
					}
					// For example, LoseLife(Life, 2) below the limit with no infinite lives adds 2
					// to WasLossOccured and queues two entries.
					for (var i = 0; i < Math.Abs(gain); i++)
						PersistentData.Life.Next.Enqueue(new DateTimeOffsetWrapper(TimeManager.Now, 1));
				}
			}
		}

		/// <summary>
		/// Emitted only by the Lives setter, not by direct GainLife or LoseLife calls.
		/// </summary>
		private readonly System.Reactive.Subjects.Subject<int> lifeLost = new System.Reactive.Subjects.Subject<int>();
		private readonly System.Reactive.Subjects.Subject<int> lifeWon = new System.Reactive.Subjects.Subject<int>();

		/// <summary>
		/// The player's lives; setting it loses or gains the difference, told through LifeLost or
		/// LifeWon with the new count.
		/// </summary>
		public int Lives
		{
			get => (int)LevelManager.GetPlayerLives(CurrencyType.Life);
			set
			{
				// The pushed count is what LevelManager holds after capping: setting 10 from 3
				// lives with a limit of 5 pushes 5.
				int lives = Lives;
				if (value < lives)
				{
					LoseLife(CurrencyType.Life, lives - value);
					lifeLost.OnNext(Lives);
				}
				else if (value > lives)
				{
					GainLife(CurrencyType.Life, value - lives);
					lifeWon.OnNext(Lives);
				}
			}
		}

		public IObservable<int> LifeLost => lifeLost;

		public IObservable<int> LifeWon => lifeWon;

		public int MaxLifeNum => (int)LevelManager.GetPlayerCurrencyData(CurrencyType.Life).Limit;

		/// <summary>
		/// Keeps only the InfiniteLife values of LifeAmountChanged, and that stream emits the saved
		/// Life's type.
		/// </summary>
		public IObservable<CurrencyType> InfiniteLivesDelta => System.Reactive.Linq.Observable.Where(LifeAmountChanged, type => type == CurrencyType.InfiniteLife);

		public bool HasInfiniteLives => LevelManager.GetPlayerLives(CurrencyType.InfiniteLife) > 0;
	}
}
