using Manhattan;

namespace Game
{
	/// <summary>
	/// An asset streamed from its file rather than loaded as a bundle.
	/// </summary>
	public class StreamingAsset : Asset
	{
	}
}
