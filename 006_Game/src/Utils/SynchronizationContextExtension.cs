/*
 * Overloads of Post and Send on SynchronizationContext that take a plain Action instead of a
 * SendOrPostCallback plus state.
 */
using System;

namespace Game.Utils
{
	public static class SynchronizationContextExtension
	{
		public static void Post(this System.Threading.SynchronizationContext context, Action task) { }

		public static void Send(this System.Threading.SynchronizationContext context, Action task) { }
	}
}
