namespace UserInterface.Screens.RewardSummaries
{
	/// <summary>
	/// The initializer of a module's summary: the screen does not start its reward shower on
	/// focus-in.
	/// </summary>
	public class PurchaseSummaryInitializerModule: PurchaseSummaryInitializer
	{
		public PurchaseSummaryInitializerModule(Data data) : base(data)
		{
		}
	}
}
