namespace Game.Components
{
	public class Currency : Game.Rewards.IReward
	{
		/// <summary>
		/// The currencies' keys in the server's gift messages.
		/// </summary>
		public const string GOLD = "GOLD";
		public const string TOKENS = "TOKENS";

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
