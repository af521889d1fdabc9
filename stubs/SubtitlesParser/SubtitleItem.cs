// Stands in for the SubtitlesParser library's SubtitleItem, one parsed subtitle cue (no registry
// serves the library here). The engine only keeps a list of them, so the type is all it needs.
namespace SubtitlesParser.Classes
{
	/// <summary>One parsed subtitle cue.</summary>
	public class SubtitleItem
	{
	}
}
