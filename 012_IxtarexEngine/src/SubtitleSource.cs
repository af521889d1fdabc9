/*
 * SubtitleEvent is an immutable record of text lines shown between a begin and an end time in
 * milliseconds; the lines sequence is stored as given, not copied. SubtitleSource holds a list of
 * parsed SubtitleItem entries and a filename, and exposes only the filename.
 */
using SubtitlesParser.Classes;
using System.Collections.Generic;
using System.Runtime.CompilerServices;

namespace Ixtarex.Engine
{
	public class SubtitleEvent
	{
		[MethodImpl(MethodImplOptions.NoInlining)]
		public SubtitleEvent(IEnumerable<string> lines, long beginMS, long endMS)
		{
			this.lines = lines;
			beginTimeMS = beginMS;
			endTimeMS = endMS;
		}

		public IEnumerable<string> Lines { [MethodImpl(MethodImplOptions.NoInlining)]get { return lines; } }
		public long BeginTimeMS { [MethodImpl(MethodImplOptions.NoInlining)]get { return beginTimeMS; } }
		public long EndTimeMS { [MethodImpl(MethodImplOptions.NoInlining)]get { return endTimeMS; } }

		readonly IEnumerable<string> lines;
		readonly long beginTimeMS;
		readonly long endTimeMS;
	}

	public class SubtitleSource
	{
		[MethodImpl(MethodImplOptions.NoInlining)]
		public SubtitleSource()
		{
		}

		public string Filename { [MethodImpl(MethodImplOptions.NoInlining)]get { return filename; } }

		List<SubtitleItem> subtitleItems;
		string filename;
	}
}
