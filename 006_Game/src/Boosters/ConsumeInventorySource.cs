namespace Game.Boosters
{
	/// <summary>
	/// Why an item's stock was consumed ("Hammer used"), handed with the change.
	/// </summary>
	public class ConsumeInventorySource
	{
		public string Reason { get; }

		public ConsumeInventorySource(string reason)
		{
			Reason = reason;
		}
	}
}
