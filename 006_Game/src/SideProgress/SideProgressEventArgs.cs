/*
 * Carries one side event to handlers as standard EventArgs; the event is set once in the
 * constructor and can only be read afterwards.
 */
using System;
using System.Diagnostics;
using System.Runtime.CompilerServices;

namespace Game.SideProgress
{
	public class SideProgressEventArgs : EventArgs
	{
		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		private readonly SideProgressEvent event_;

		public SideProgressEvent Event
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			get => event_;
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public SideProgressEventArgs(SideProgressEvent @event)
		{
			this.event_ = @event;
		}
	}
}
