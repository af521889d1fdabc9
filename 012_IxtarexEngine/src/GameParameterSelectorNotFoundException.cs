/*
 * An exception type with the three usual constructors (none, a message, and a message with an
 * inner exception), each passing straight through to Exception.
 */
using System;
using System.Runtime.CompilerServices;

namespace Ixtarex.Engine
{
	public class GameParameterSelectorNotFoundException : Exception
	{
		[MethodImpl(MethodImplOptions.NoInlining)]
		public GameParameterSelectorNotFoundException()
		{
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public GameParameterSelectorNotFoundException(string message) : base(message)
		{
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public GameParameterSelectorNotFoundException(string message, Exception inner) : base(message, inner)
		{
		}
	}
}
