/*
 * Static entry points that register an invoke handler and an exception filter and that invoke an
 * action; the two private static fields have the types these setters take.
 */
using System;
using System.Runtime.CompilerServices;

namespace Ixtarex.Util
{
	public class NativeInvoke
	{
		public delegate bool ExceptionFilter(Exception exception);

		[MethodImpl(MethodImplOptions.NoInlining)]
		public static void SetHandler(Action<Action> invokeHandler)
		{
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public static void SetExceptionFilter(ExceptionFilter handler)
		{
		}

		private static Action<Action> nativeInvokehandler;
		private static ExceptionFilter exceptionFilter;


		[MethodImpl(MethodImplOptions.NoInlining)]
		public static void Invoke(Action action)
		{
		}
    }
}
