namespace Game.DataTables
{
	/// <summary>
	/// The currencies and balances of the economy table. A level is played with one of the life
	/// types (Life, or TIME_VOUCHER for the level-challenge levels); InfiniteLife is the timed
	/// unlimited life. Save data writes these by name.
	/// </summary>
	public enum CurrencyType
	{
		Life,
		InfiniteLife,
		TIME_VOUCHER,
		ActionPoints,
		GOLD,
		GEM,
		COINS,
		HEART,
		Kit,
		Lives,
	}
}
