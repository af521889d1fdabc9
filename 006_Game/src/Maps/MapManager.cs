using Ixtarex.Engine;

namespace Game.Maps
{
	/// <summary>
	/// The map's manager: it keeps the map's last screenshot, which an event scene shows behind it;
	/// none until the map is shot.
	/// </summary>
	public class MapManager : Component
	{
		private Texture screenShot;

		public Texture GetScreenShot() => screenShot;
	}
}
