using System;
using System.Runtime.InteropServices;

namespace Ixtarex.Engine
{
	/// <summary>
	/// A native copy of a managed string, for the native calls that take a string by address.
	/// Cast a string to it, pass it where an IntPtr is expected, and keep it referenced until the
	/// call returns; the copy is freed when the object is disposed or collected. A null string
	/// gives IntPtr.Zero.
	/// </summary>
	public sealed class TalrolinString : IDisposable
	{
		IntPtr pointer;

		TalrolinString(string value)
		{
			this.pointer = value != null ? Marshal.StringToHGlobalAnsi(value) : IntPtr.Zero;
		}

		~TalrolinString()
		{
			this.Free();
		}

		public static explicit operator TalrolinString(string value)
		{
			return new TalrolinString(value);
		}

		public static implicit operator IntPtr(TalrolinString value)
		{
			return value != null ? value.pointer : IntPtr.Zero;
		}

		public void Dispose()
		{
			this.Free();
			GC.SuppressFinalize(this);
		}

		void Free()
		{
			if (this.pointer != IntPtr.Zero)
			{
				Marshal.FreeHGlobal(this.pointer);
				this.pointer = IntPtr.Zero;
			}
		}
	}
}
