using System;
using System.Runtime.InteropServices;

namespace Ixtarex.Engine
{
	/// <summary>
	/// Hands a value to a native call by pointer: the value is copied into native memory of the
	/// calling thread, which stays valid until that thread has made sixteen more copies, so for the
	/// native call it is passed to and a few beside it.
	/// </summary>
	public static class NativeInterop
	{
		private const int SlotCount = 16;

		[ThreadStatic]
		private static IntPtr[] slots;

		[ThreadStatic]
		private static int[] slotSizes;

		[ThreadStatic]
		private static int next;

		public static IntPtr CPtr<T>(T value) where T : struct
		{
			if (slots == null)
			{
				slots = new IntPtr[SlotCount];
				slotSizes = new int[SlotCount];
			}
			int size = Marshal.SizeOf<T>();
			int slot = next;
			next = (next + 1) % SlotCount;
			if (slotSizes[slot] < size)
			{
				if (slots[slot] != IntPtr.Zero)
					Marshal.FreeHGlobal(slots[slot]);
				slots[slot] = Marshal.AllocHGlobal(size);
				slotSizes[slot] = size;
			}
			Marshal.StructureToPtr(value, slots[slot], false);
			return slots[slot];
		}
	}
}
