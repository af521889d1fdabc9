namespace Game
{
	/// <summary>
	/// The game's own registries, reached through Services.Game.
	/// </summary>
	public class GameServices
	{
		public MovieClipRegistry MovieClipRegistry { get; } = new MovieClipRegistry();
	}
}
