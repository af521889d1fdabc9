namespace Game.SocialEvents
{
	/// <summary>
	/// One requirement of an event; requirements of two instances of an event match by Type.
	/// </summary>
	public interface ISEMRequirement
	{
		string Type { get; }

		int AmountProgress { get; set; }
	}
}
