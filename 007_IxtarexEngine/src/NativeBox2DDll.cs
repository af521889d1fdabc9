/*
 * Empty class; its only constructor is public and does nothing.
 */
using System.Runtime.CompilerServices;
using Ixtarex.Engine;
using Ixtarex.Templates;

namespace Ixtarex.Engine
{
	public class NativeBox2DDll
	{
		[MethodImpl(MethodImplOptions.NoInlining)]
		public NativeBox2DDll()
		{
		}
	}
}
