/*
 * A disposable type holding one GCHandle per instance and a static list shared by all instances;
 * its constructor accepts any object.
 */
using System.Collections.Generic;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;

namespace Ixtarex.Util
{
	public class PinnedPointer : System.IDisposable
	{
		static List<PinnedPointer> pointers;
		GCHandle handle;

		[MethodImpl(MethodImplOptions.NoInlining)]
		static PinnedPointer()
		{
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public PinnedPointer(object obj)
		{
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public void Dispose()
		{
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		void CheckForLatentPointers()
		{
		}
	}
}
