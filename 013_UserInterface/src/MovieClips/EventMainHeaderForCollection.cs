/*
 * An IEventMainHeaderUpdater for collection events, holding the EventMainHeader it works on in a
 * public, settable header property.
 */
using System.Runtime.CompilerServices;

namespace UserInterface.MovieClips
{
	public class EventMainHeaderForCollection : IEventMainHeaderUpdater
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
		
		public EventMainHeaderForCollection()
		{
		}
	}
}
