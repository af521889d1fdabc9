namespace UserInterface.Screens.RewardSummaries
{
	/// <summary>
	/// The initializer of a key bundle's summary: the screen starts its reward shower only when
	/// it gets the focus back.
	/// </summary>
	public class PurchaseSummaryInitializerKeyBundle: PurchaseSummaryInitializer
	{
		public PurchaseSummaryInitializerKeyBundle(Data data) : base(data)
		{
		}
	}
}
