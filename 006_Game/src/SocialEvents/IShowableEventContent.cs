namespace Game.SocialEvents
{
	/// <summary>
	/// Marks the events that the map's event panel shows while they run.
	/// </summary>
	public interface IShowableEventContent
	{
	}
}
