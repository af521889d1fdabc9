/*
 * An IEventMainHeaderUpdater for the Sideprogress case. It keeps its target EventMainHeader in a
 * public header property that anyone may set.
 */
using System.Runtime.CompilerServices;
using Game.SideProgress;

namespace UserInterface.MovieClips
{
	public class EventMainHeaderForSideprogress : IEventMainHeaderUpdater
	{
		public EventMainHeader header
		{
			get;
			[MethodImpl(MethodImplOptions.NoInlining)]
			set;
		}
		
		public void UpdateHeader()
		{
		}
		
		public EventMainHeaderForSideprogress()
		{
		}
	}
}
