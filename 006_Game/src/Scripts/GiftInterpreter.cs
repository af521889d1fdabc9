using System;
using Game.Components;
using Game.DataTables;
using Game.Rewards;
using Ixtarex.Logs;

namespace Game.Scripts
{
    /// <summary>
    /// Pays one gift of a server message: a currency gift adds its amount to the currency its id
    /// names, handed to the game's reward managers. Event and revive gifts, and currencies the game
    /// does not know, are logged unpaid.
    /// </summary>
    public class GiftInterpreter
    {
        private readonly string id;
        private readonly GiftTypes type;
        private readonly long amount;

        public GiftInterpreter(string id, GiftTypes type, long amount, string param = null)
        {
            this.id = id;
            this.type = type;
            this.amount = amount;
        }

        public void ExecuteGift(object giftId)
        {
            if (type == GiftTypes.Currency && Enum.TryParse(id, out CurrencyType currency))
                Find.First<RewardFacade>().ProcessRewards(new[] { new QuantifiedReward(new Currency(currency), (int)amount) });
            else
                Log.Warning("Gift", $"Gift {giftId} ({type} {id}) is not paid");
        }
    }
}
