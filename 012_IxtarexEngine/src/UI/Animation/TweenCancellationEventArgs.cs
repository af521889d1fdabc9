/*
 * Event data for a token's cancellation, carrying whether cancelled tweens jump to their end
 * values and complete; false by default.
 */
using System;
using System.Runtime.CompilerServices;

namespace Ixtarex.Engine.UI.Animation
{
	public class TweenCancellationEventArgs : EventArgs
	{
		private readonly bool complete;
		public bool Complete
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			get
			{
				return complete;
			}
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public TweenCancellationEventArgs(bool complete = false)
		{
			this.complete = complete;
		}
	}
}
