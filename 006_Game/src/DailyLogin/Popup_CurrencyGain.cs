using System.Collections.Generic;
using System.Linq;
using Game.DataTables;
using Ixtarex.Logs;

namespace Game.DailyLogin
{
    /// <summary>
    /// The popup that tells the player which currencies a reward gave and how much of each.
    /// </summary>
    public static class Popup_CurrencyGain
    {
        public static void Open(Dictionary<CurrencyType, Pint> currencies) =>
            Log.Info("Rewards", "Currency gain: " + string.Join(", ", currencies.Select(currency => $"{(int)currency.Value} {currency.Key}")));
    }
}
