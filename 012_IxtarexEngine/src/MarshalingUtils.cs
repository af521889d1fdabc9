using System;
using System.Runtime.InteropServices;

namespace Ixtarex.Engine
{
	/// <summary>
	/// Copies managed values into native memory for a native call.
	/// </summary>
	public static class MarshalingUtils
	{
		/// <summary>
		/// Copies value into fresh native memory and gives its address; disposing the result frees
		/// the memory, so the pointer is valid only inside the using block.
		/// </summary>
		public static IDisposable MarshalObjToPointer<T>(T value, out IntPtr ptr) where T : struct
		{
			ptr = Marshal.AllocHGlobal(Marshal.SizeOf<T>());
			Marshal.StructureToPtr(value, ptr, false);
			return new NativeMemory(ptr);
		}

		private sealed class NativeMemory : IDisposable
		{
			private IntPtr ptr;

			public NativeMemory(IntPtr ptr)
			{
				this.ptr = ptr;
			}

			public void Dispose()
			{
				if (ptr != IntPtr.Zero)
				{
					Marshal.FreeHGlobal(ptr);
					ptr = IntPtr.Zero;
				}
			}
		}
	}
}
