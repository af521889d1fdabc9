namespace Ixtarex.CaptainPlanet
{
	/// <summary>
	/// Keys and defaults of the store JSON that BundleItem and BillingMethod read. The keys follow
	/// the spelling of the offline store catalogue (SocialOfflineData).
	/// </summary>
	internal static class JsonTypes
	{
		internal static class Common
		{
			/// <summary>
			/// A bundle entry without a quantity gives one of its item.
			/// </summary>
			public const int DEFAULT_QUANTITY = 1;
			public const double DEFAULT_PRICE = 0;
		}

		internal static class BundleItem
		{
			public const string ITEM = "item";
			public const string ITEM_ID = "itemId";
			public const string QUANTITY = "quantity";
			public const string REPLACED_QUANTITY = "quantityReplaced";
			public const string BONUS_AMOUNT = "bonusAmount";
			public const string BONUS_AMOUNT_PERCENT = "bonusAmountPercent";
			public const string HAS_AMOUNT_PROMOTION = "hasAmountPromotion";
		}

		internal static class Billing
		{
			public const string TYPE = "type";
			public const string PRODUCT_LIST = "price";
			public const string PRODUCT_LIST_LENGTH = "priceCount";
			public const string CURRENCY_NAME = "currency";
			public const string PRICE = "price";
			public const string REPLACED_PRICE = "replacedPrice";
			public const string HAS_PRICE_PROMOTION = "hasPricePromotion";
			public const string REDUCTION_PERCENT = "reductionPercent";
		}

		internal static class CurrencyFormat
		{
			public const string CURRENCY_SYMBOL = "currencySymbol";
		}
	}
}
