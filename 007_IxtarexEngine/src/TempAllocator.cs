using System;
using System.Runtime.InteropServices;

namespace PhysicsBox2D
{
	/// <summary>
	/// Pins a value (a boxed copy of it) for as long as a native call reads it through
	/// handle.AddrOfPinnedObject(); disposing it frees the pin.
	/// </summary>
	public class TempAllocator : IDisposable
	{
		public GCHandle handle;

		public TempAllocator(object value)
		{
			handle = GCHandle.Alloc(value, GCHandleType.Pinned);
		}

		public void Dispose()
		{
			if (handle.IsAllocated)
			{
				handle.Free();
			}
		}
	}
}
