namespace Game.Components
{
	public class Currency : Game.Rewards.IReward
	{
		private readonly Game.DataTables.CurrencyType currencyType;

		public string Id
		{
			get;
		}

		public Game.DataTables.CurrencyType Type
		{
			get
			{
				return this.currencyType;
			}
		}

		public Currency(Game.DataTables.CurrencyType type)
		{
			this.currencyType = type;
		}
	}
}
