namespace Game.DataTables
{
	/// <summary>
	/// The questions that LifeManager asks of a currency.
	/// </summary>
	public static class CurrencyTypeExtensions
	{
		/// <summary>
		/// True for the currencies that a level is played with: Life, InfiniteLife and TIME_VOUCHER.
		/// </summary>
		public static bool IsAnyLifeType(this CurrencyType type)
		{
			return type == CurrencyType.Life || type == CurrencyType.InfiniteLife || type == CurrencyType.TIME_VOUCHER;
		}

		/// <summary>
		/// True for the timed unlimited life.
		/// </summary>
		public static bool IsInfinite(this CurrencyType type)
		{
			return type == CurrencyType.InfiniteLife;
		}
	}
}
