using System.Collections.Generic;

namespace Game
{
	/// <summary>
	/// Keeps the paths of the streaming assets mounted.
	/// </summary>
	public class StreamingAssetMounter
	{
		public static StreamingAssetMounter Instance { get; } = new StreamingAssetMounter();

		private readonly HashSet<string> mounted = new HashSet<string>();

		public void MountAsset(string path) => mounted.Add(path);
	}
}
