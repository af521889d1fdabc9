/*
 * Binds an input device to a callback that receives a float value, and removes every binding at
 * once. Both methods are marked so they are not inlined.
 */
using System;
using System.Runtime.CompilerServices;

namespace Ixtarex.Engine.Input
{
	public interface IInputSourceBinding
	{
		[MethodImpl(MethodImplOptions.NoInlining)]
		void Bind(IInputDevice device, Action<float> action);

		[MethodImpl(MethodImplOptions.NoInlining)]
		void UnbindAll();
	}
}
