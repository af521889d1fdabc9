/*
 * The abstract members frame an update as BeginUpdate with a millisecond timestamp, Update calls
 * carrying the current SubtitleEvents for a source ID, then EndUpdate; subclasses supply all of
 * it, Enabled included.
 */
using SubtitlesParser.Classes;
using System.Collections.Generic;
using System.Runtime.CompilerServices;

namespace Ixtarex.Engine
{
	public abstract class SubtitleHandler
	{
		[MethodImpl(MethodImplOptions.NoInlining)]
		protected SubtitleHandler()
		{
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public abstract void BeginUpdate(long timestampMS);

		[MethodImpl(MethodImplOptions.NoInlining)]
		public abstract void Update(IEnumerable<SubtitleEvent> currentSubtitles, string sourceID);

		[MethodImpl(MethodImplOptions.NoInlining)]
		public abstract void EndUpdate();

		public abstract bool Enabled { [MethodImpl(MethodImplOptions.NoInlining)]get;[MethodImpl(MethodImplOptions.NoInlining)]set; }
	}
}
