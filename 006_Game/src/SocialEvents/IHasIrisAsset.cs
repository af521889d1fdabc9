namespace Game.SocialEvents
{
	/// <summary>
	/// Marks the events and rewardings whose art comes from the event asset server.
	/// </summary>
	public interface IHasIrisAsset
	{
	}
}
