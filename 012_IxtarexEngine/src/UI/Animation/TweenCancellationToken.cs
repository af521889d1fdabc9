/*
 * Broadcast point for cancelling: tweens and sequences subscribe to its event, and Invoke raises
 * it for all of them with one complete flag. A token may be shared, so one Invoke ends every
 * subscriber.
 */
using System;
using System.Runtime.CompilerServices;

namespace Ixtarex.Engine.UI.Animation
{
	public class TweenCancellationToken
	{
		public event EventHandler<TweenCancellationEventArgs> CancellationEvent
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			add
			{
				cancellationEvent += value;
			}
			[MethodImpl(MethodImplOptions.NoInlining)]
			remove
			{
				cancellationEvent -= value;
			}
		}

		private EventHandler<TweenCancellationEventArgs> cancellationEvent;

		private bool hasBeenInvoked;
		public bool HasBeenInvoked
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			get
			{
				return hasBeenInvoked;
			}
			[MethodImpl(MethodImplOptions.NoInlining)]
			private set
			{
				hasBeenInvoked = value;
			}
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public TweenCancellationToken()
		{
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public void Invoke(bool complete = false)
		{
			HasBeenInvoked = true;
			// The event is raised again on each call; HasBeenInvoked is recorded but not checked.
			cancellationEvent?.Invoke(this, new TweenCancellationEventArgs(complete));
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public void Reset()
		{
			// Clears only the flag; subscriptions remain.
			hasBeenInvoked = false;
		}
	}
}
