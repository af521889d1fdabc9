using Ixtarex.Engine;
using Ixtarex.Engine.UI.Flash.Display;

namespace Game
{
	/// <summary>
	/// Makes the movie clips that the UI movie exports, by their export name.
	/// </summary>
	public class MovieClipRegistry
	{
		/// <summary>
		/// A new instance of the clip the default UI movie exports under the name; null when no
		/// movie is loaded or it exports none by that name.
		/// </summary>
		public MovieClip CreateMovieClip(string name)
		{
			var file = FlashEngine.Instance?.DefaultSWFFile;
			if (file?.symbolMapping != null && file.definitions != null)
			{
				foreach (var symbol in file.symbolMapping)
				{
					if (symbol.Value == name && file.definitions.TryGetValue(symbol.Key, out var definition)
						&& definition.CreateInstance() is MovieClip movieClip)
						return movieClip;
				}
			}
			return null;
		}
	}
}
