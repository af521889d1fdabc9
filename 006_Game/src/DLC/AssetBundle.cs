using Manhattan;

namespace Game
{
	/// <summary>
	/// A bundle of game content (art, templates) that the DLC manager mounts when installed.
	/// </summary>
	public class AssetBundle : Bundle
	{
	}
}
