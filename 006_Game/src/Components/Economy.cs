using Ixtarex.Aspects;
using Ixtarex.Engine;
using System;
using System.Reactive.Subjects;
using Game.Scripts;

namespace Game.Components
{
	[Component("Economy", true)]
	public class Economy : PermanentComponent<Game.SaveData.EconomySaveData>, Game.Rewards.IRewardManager, global::Ixtarex.Aspects.IFastAccess
	{
		private readonly Subject<Game.DataTables.CurrencyType> currencyAmountChanged = new Subject<Game.DataTables.CurrencyType>();

		public bool EligibleForPassiveLifeReward
		{
			get;
		}

		public IObservable<Game.DataTables.CurrencyType> CurrencyAmountChanged
		{
			get => currencyAmountChanged;
		}

		private TimeManager TimeManager
		{
			get;
		}

		private Game.DataTables.EconomyDataTable EconomyDataTable
		{
			get;
		}

		private Game.Tutorials.TutorialManager TutorialManager
		{
			get;
		}

		private Game.Levels.LevelManager LevelManager
		{
			get;
		}

		private Game.Tracking.GameTrackingComponent GameTrackingComponent
		{
			get;
		}

		private Level Level
		{
			get;
		}

		public event Action<Game.DataTables.CurrencyType, long> OnCurrencyChanged;

		public void SetBalance(Game.DataTables.CurrencyType currency, long amount)
		{
			this.SaveData.CurrencyAmount[currency] = (int)amount;
			// The balance is stored before notifying, so both the event and the observable
			// subscribers read the new value.
			this.OnCurrencyChanged?.Invoke(currency, amount);
			this.currencyAmountChanged.OnNext(currency);
		}

		public void Gain(Game.DataTables.CurrencyType currency, long amount)
		{
			// The amount must be non-negative and below long.MaxValue. The resulting sum with the
			// current balance (none yet counts as 0) is not range-checked here.
			Ixtarex.Logs.Log.Assert(amount >= 0 && amount < long.MaxValue, "Currency amount exceeds maximum value");
			this.SetBalance(currency, this.GetBalance(currency) + amount);
		}

		/// <summary>
		/// The player's balance of the currency; none yet counts as 0.
		/// </summary>
		public long GetBalance(Game.DataTables.CurrencyType currency) => this.SaveData.CurrencyAmount.TryGetValue(currency, out var balance) ? (int)balance : 0;

		/// <summary>
		/// The player's lives: the balance the life manager keeps them under (Life); none yet is 0.
		/// </summary>
		public int GetLives() => (int)this.GetBalance(Game.DataTables.CurrencyType.Life);

		/// <inheritdoc />
		public bool TryGiveReward(Game.Rewards.IReward reward, int amount)
		{
			if (!(reward is Currency currency))
				return false;

			this.Gain(currency.Type, amount);
			return true;
		}

		public Economy()
		{
		}

		/// <summary>
		/// Adds the amount to the currency's balance; the income step is the tracking's.
		/// </summary>
		public void Add(Game.DataTables.CurrencyType currency, long amount, int incomeStep) => this.Gain(currency, amount);

		/// <summary>
		/// The currencies the rewards name (by their target paths) with the amounts given of each.
		/// </summary>
		public System.Collections.Generic.Dictionary<Game.DataTables.CurrencyType, Pint> ToCurrenciesList(System.Collections.Generic.List<Game.Rewards.QuantifiedReward> rewards)
		{
			var currencies = new System.Collections.Generic.Dictionary<Game.DataTables.CurrencyType, Pint>();
			foreach (var reward in rewards)
			{
				if (Enum.TryParse(reward.TargetPath, out Game.DataTables.CurrencyType currency))
					currencies[currency] = (currencies.TryGetValue(currency, out Pint amount) ? (int)amount : 0) + reward.Amount;
			}
			return currencies;
		}
	}
}
