using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace Ixtarex.CaptainPlanet
{
	public class BundleItem
	{
		readonly string type;
		readonly int quantity;
		readonly int? replacedQuantity;

		/// <summary>
		/// Reward type. Can be Coins, crystal, item or GLLive Currency. Unity should use this type to create a popup
		/// which rewards the type of virtual currency indicated.
		/// </summary>
		public string Item { get { return type; } }

		/// <summary>
		/// Id of the item given, for an entry of type item; 0 when the entry names none.
		/// </summary>
		public int ItemId { get; }

		/// <summary>
		/// Amount of virtual currency to give to the player upon purchase of the bundle.
		/// Useful if the type is anything other than an item.
		/// </summary>
		public int Quantity { get { return quantity; } }

		/// <summary>
		/// In case there is a discount active, this field shows the amount for earnings without discount. If no discount
		/// is active, null is returned.
		/// </summary>
		public int? ReplacedQuantity { get { return replacedQuantity; } }

		/// <summary>
		/// Quantity of bonus acquired with the purchase. It is field is 0 if no discount is active.
		/// </summary>
		public int BonusAmount { get; }

		/// <summary>
		/// Percentage of the bonus of the purchase. If no discount is available, the field is 0.
		/// </summary>
		public double BonusAmountPercent { get; }

		/// <summary>
		/// Flag which indicates whether a discount is available to acquire the item.
		/// </summary>
		public bool HasAmountPromotion { get; }

		/// <summary>
		/// Each missing key falls back to a default, so a sparse JSON object still builds an item.
		/// </summary>
		internal BundleItem(JObject bundleItemData)
		{
			// A missing item key shows as "UNKNOWN" rather than null.
			this.type = (string)bundleItemData[JsonTypes.BundleItem.ITEM] ?? "UNKNOWN";
			this.quantity = (int)(bundleItemData[JsonTypes.BundleItem.QUANTITY] ?? JsonTypes.Common.DEFAULT_QUANTITY);
			this.ItemId = (int)(bundleItemData[JsonTypes.BundleItem.ITEM_ID] ?? 0);

			// Stays null when the key is absent, which callers read as no discount.
			this.replacedQuantity = (int?)bundleItemData[JsonTypes.BundleItem.REPLACED_QUANTITY] ?? null;
			this.BonusAmount = (int)(bundleItemData[JsonTypes.BundleItem.BONUS_AMOUNT] ?? 0);
			this.BonusAmountPercent = (double)(bundleItemData[JsonTypes.BundleItem.BONUS_AMOUNT_PERCENT] ?? 0);
			// A missing flag reads as no promotion.
			this.HasAmountPromotion = (bool?)bundleItemData[JsonTypes.BundleItem.HAS_AMOUNT_PROMOTION] ?? false;
		}
	}

	public class BillingMethod
	{
		readonly string type;
		readonly string name;
		readonly string currency;
		readonly string currencySymbol;
		readonly double price;
		readonly string displayPrice;
		readonly string displayPriceISO;
		readonly double? replacedPrice;
		readonly string replacedDisplayPrice;
		readonly string replacedDisplayPriceISO;

		public string BillingType { get { return type; } }

		/// <summary>
		/// Name of the billing (Mozart, AppStore, GooglePlay, etc)
		/// </summary>
		public string Name { get { return name; } }

		/// <summary>
		/// ISO currency code.
		/// </summary>
		public string Currency { get { return currency; } }

		/// <summary>
		/// Currency character (€, $, etc)
		/// </summary>
		public string CurrencySymbol { get { return currencySymbol; } }

		/// <summary>
		/// Bundle price.
		/// </summary>
		public double Price { get { return price; } }

		/// <summary>
		/// Bundle price formatted with the currency suffix according to the currency ISO code.
		/// </summary>
		public string DisplayPrice { get { return displayPrice; } }

		/// <summary>
		/// Bundle formatted with the currency ISO code next to the price value.
		/// </summary>
		public string DisplayPriceISO { get { return displayPriceISO; } }

		/// <summary>
		/// In case there is a discount active, this field shows the original price before the discount. If no discount is
		/// active, null is returned.
		/// </summary>
		public double? ReplacedPrice { get { return replacedPrice; } }

		/// <summary>
		/// In case there is a discount active, this field shows the original price before the discount formatted with the
		/// currency suffix according to the ISO currency code. If no discount is active, null is returned.
		/// </summary>
		public string ReplacedDisplayPrice { get { return replacedDisplayPrice; } }

		/// <summary>
		/// In case there is a discount active, this field shows the original price before the discount formatted with the
		/// currency ISO code next to the price value. If no discount is active, null is returned.
		/// </summary>
		public string ReplacedDisplayPriceISO { get { return replacedDisplayPriceISO; } }

		/// <summary>
		/// Flag which indicates whether a discount is available to acquire the item.
		/// </summary>
		public bool HasPricePromotion { get; }

		/// <summary>
		/// Percentage by which the price is reduced in cse a discount is avaialble (between 0 and 1).
		/// If no discount is available, the field is 0.
		/// </summary>
		public double ReductionPercent { get; }

		/// <summary>
		/// Trailing digits to strip when splitting a price string.
		/// </summary>
		static char[] Numbers = new char[] {'0','1','2','3','4','5','6','7','8','9'};

		/// <summary>
		/// Needs a product list with at least one entry; only its first entry supplies the current
		/// price.
		/// </summary>
		internal BillingMethod(JObject bundleItemData)
		{
			this.type = (string)bundleItemData[JsonTypes.Billing.TYPE] ?? "UNKNOWN";

			Newtonsoft.Json.Linq.JArray priceInfo = (Newtonsoft.Json.Linq.JArray)bundleItemData[JsonTypes.Billing.PRODUCT_LIST];
			JObject priceData = (JObject)priceInfo[0];

			this.currency = (string)priceData[JsonTypes.Billing.CURRENCY_NAME] ?? "";
			this.currencySymbol = (string)priceData[JsonTypes.CurrencyFormat.CURRENCY_SYMBOL] ?? "";
			this.price = (double?)priceData[JsonTypes.Billing.PRICE] ?? JsonTypes.Common.DEFAULT_PRICE;

			// Length up to the last non-digit. 4.99 gives "4." so i is 2; a whole price of 5 gives
			// i of 0.
			int i = this.price.ToString().TrimEnd(Numbers).Length;

			// ToString follows the current culture, so 4.99 may read "4,99". The two parts always
			// join back to this string.
			string priceString = this.price.ToString();
			string baseString = priceString.Substring(0,i);
			string decimalsString = priceString.Substring(i);

			// For example "€ 4.99". With no symbol the result starts with a space.
			this.displayPrice = this.currencySymbol + " " + baseString + decimalsString;

			// Taken from the first list entry, not from the second one used below.
			this.replacedPrice = (double?)priceData[JsonTypes.Billing.REPLACED_PRICE] ?? null;

			// For example "4.99 EUR".
			this.displayPriceISO = baseString + decimalsString + " " + this.currency;

			// A missing length counts as 1, so the replaced display strings stay null.
			int length = ((int?)bundleItemData[JsonTypes.Billing.PRODUCT_LIST_LENGTH] ?? 1);
			if (length > 1)
			{
				JObject replacedPriceData = (JObject)priceInfo[1];
				// The second entry must hold a price, or this cast throws.
				double replacedP = (double)replacedPriceData[JsonTypes.Billing.PRICE];
				string replacedCurrencySymbol = (string)replacedPriceData[JsonTypes.CurrencyFormat.CURRENCY_SYMBOL];

				int j = replacedP.ToString().TrimEnd(Numbers).Length;

				string replacedPString = replacedP.ToString();
				string replacedBaseString = replacedPString.Substring(0,j);
				string replacedDecimalsString = replacedPString.Substring(j);

				// Uses the current symbol when the second entry has none. The ISO form below
				// always uses the first entry's currency.
				this.replacedDisplayPrice = (replacedCurrencySymbol ?? this.currencySymbol) + " " + replacedBaseString + replacedDecimalsString;

				this.replacedDisplayPriceISO = replacedBaseString + replacedDecimalsString + " " + this.currency;
			}

			// Both values come from the bundle object, not from the product list.
			this.HasPricePromotion = (bool?)bundleItemData[JsonTypes.Billing.HAS_PRICE_PROMOTION] ?? false;
			this.ReductionPercent = (double?)bundleItemData[JsonTypes.Billing.REDUCTION_PERCENT] ?? 0;
		}
	}
}
