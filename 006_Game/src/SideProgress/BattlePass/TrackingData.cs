/*
 * Builds the fields of a currency income event from one reward: its id, order, event name and
 * amount. Init fills them in a fixed order. InitArgAmount must run before the earn steps, which
 * read amount, and InitArgEarn picks the currency that the later steps reuse. The purchased and
 * non-purchased steps also change that currency's counters.
 */
using Game.Components;
using Game.DataTables;
using Game.Tracking.DataClasses;
using Game.Utils;
using Ixtarex.Engine;

namespace Game.SideProgress.BattlePass
{
    public class TrackingData : CurrencyItemIncomeArgs
    {
        private readonly Reward reward;

        private int amount;

        private Currency currency;

        public TrackingData(Reward reward)
        {
            this.reward = reward;
        }

        public void Init()
        {
            InitArgItemName();
            InitArgProgressIndex();
            InitArgIncomeSource();
            InitArgIncomeCriteria();
            InitArgIncomeStep();
            InitArgAmount();
            InitArgEarn();
            InitArgPurchasedEarn();
            InitArgNonPurchasedEarn();
        }

        private void InitArgItemName()
        {
            itemName = new TrackingValue(reward.Id);
        }

        private void InitArgProgressIndex()
        {
            var tleLevelDataTable = Application.Instance.World.GetWorldCommponent<TLELevelDataTable>();
            var oppIndex = tleLevelDataTable.GetLevelOppIndex(reward.Order);

            if (oppIndex == -1)
            {
                // A lookup result of -1 is reported as index 0.
                oppIndex = 0;
            }

            progressIndex = new TrackingValue(oppIndex);
        }

        private void InitArgIncomeSource()
        {
            incomeSource = new TrackingValue("BattlePassReward");
        }

        private void InitArgIncomeCriteria()
        {
            var eventName = Application.Instance.Components.FirstOrDefaultOfType<BattlePassDataProvider>()?.ActiveEventName;
            // With no provider the name is null, and concatenation turns it into an empty string,
            // giving "event__completed".
            incomeCriteria = new TrackingValue("event_" + eventName + "_completed");
        }

        private void InitArgIncomeStep()
        {
            incomeStep = new TrackingValue(reward.Order);
        }

        private void InitArgAmount()
        {
            // Only RewardCurrency rewards report an amount; every other reward reports 0.
            amount = 0;
            if (reward is RewardCurrency)
            {
                amount = reward.Amount;
            }
        }

        private void InitArgEarn()
        {
            // The currency is picked once and kept across Init calls: the coin for RewardCoins,
            // otherwise the token.
            if (currency == null)
            {
                var isCoins = reward is RewardCoins;
                var worldCurrency = Application.Instance.World.GetWorldCommponent<Currency>();
                currency = isCoins ? worldCurrency.Coin : worldCurrency.Token;
            }
            earn = new TrackingValue(amount);
        }

        private void InitArgPurchasedEarn()
        {
            // After InitArgEarn the currency is always set, so this fallback only matters when the
            // step runs on its own.
            if (currency == null)
            {
                currency = Application.Instance.World.GetWorldCommponent<Currency>().Coin;
            }
            var currencyPur = (long)currency.CurrentPurchasedValue;
            // Integer division: an amount of 50 with a current value of 10 adds 5, an amount of 5
            // adds 0, and a current value of 0 or less adds nothing.
            currency.CurrentPurchasedValue += currencyPur > 0 ? amount / currencyPur : 0;
            purchasedEarn = new TrackingValue(amount);
        }

        private void InitArgNonPurchasedEarn()
        {
            if (currency == null)
            {
                currency = Application.Instance.World.GetWorldCommponent<Currency>().Coin;
            }
            var currencyPur = (long)currency.CurrentNonPurchasedValue;
            // Same rule as the purchased counter, applied to the non-purchased value.
            currency.CurrentNonPurchasedValue += currencyPur > 0 ? amount / currencyPur : 0;
            nonPurchasedEarn = new TrackingValue(amount);
        }
    }
}
