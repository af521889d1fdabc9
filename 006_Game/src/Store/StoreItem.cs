/*
 * Turns an offline store catalogue item into a StoreItem with its id, quantity, current price and
 * replaced price. Each price is a Price holding a game currency and a whole amount. PriceOf
 * searches the prices of all billing methods in order and keeps the first whose currency text
 * parses as a CurrencyType. Its int cast drops any fraction, so 4.99 becomes 4.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.CompilerServices;
using Game.Components;
using Game.DataTables;
using Ixtarex.CaptainPlanet;
using Ixtarex.Engine.TableLoader;

namespace Game.Store
{
	public class Price
	{
		public Game.DataTables.CurrencyType Currency { [MethodImpl(MethodImplOptions.NoInlining)] get; }
		public Pint Amount { [MethodImpl(MethodImplOptions.NoInlining)] get; }

		/// <summary>
		/// Leaves Currency at the enum's default value and sets Amount to zero.
		/// </summary>
		[MethodImpl(MethodImplOptions.NoInlining)]
		public Price()
		{
			Amount = 0;
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public Price(Game.DataTables.CurrencyType currency, int amount)
		{
			Currency = currency;
			Amount = amount;
		}
	}

	public class StoreItem : GenericElement<string>
	{
		private OfflineStoreItem offlineStoreItem;

		public bool IsValid { [MethodImpl(MethodImplOptions.NoInlining)] get; }
		public string Id { [MethodImpl(MethodImplOptions.NoInlining)] get; }
		public int Quantity { [MethodImpl(MethodImplOptions.NoInlining)] get; }
		public Price Price { [MethodImpl(MethodImplOptions.NoInlining)] get; }
		public Price OldPrice { [MethodImpl(MethodImplOptions.NoInlining)] get; }

		[MethodImpl(MethodImplOptions.NoInlining)]
		public StoreItem(OfflineStoreItem item)
			: base(null)
		{
			offlineStoreItem = item;
			// Set true for every item built from the catalogue.
			IsValid = true;
			Id = item.Name;
			Quantity = item.Quantity;
			// The catalogue's price in a currency of the game, and the regular price it replaces.
			Price = PriceOf(item.BillingMethods.SelectMany(method => method.ItemPrices));
			// A null ReplacedPrices list counts as empty, so an item with no replaced prices gets
			// a null OldPrice.
			OldPrice = PriceOf(item.BillingMethods.SelectMany(method => method.ReplacedPrices ?? new List<OfflineStoreItemPrice>()));
		}

		/// <summary>
		/// The first of the prices that is in a currency of the game; null when none is.
		/// </summary>
		private static Price PriceOf(IEnumerable<OfflineStoreItemPrice> prices) =>
			prices.Select(price => Enum.TryParse(price.Currency, out CurrencyType currency) ? new Price(currency, (int)price.Price) : null).FirstOrDefault(price => price != null);
	}
}
