/*
 * Wraps a native file-moving object whose handle is created lazily: reading INativeReference.Self
 * while the handle is 0 calls ConstructNative, which stores the new handle and, through InitSelf,
 * sets Disposing to CloseHandle. Disposing runs at most once per instance, destroying the native
 * object through Dispose2 and resetting the handle to 0. Move is static and needs no handle; it
 * only marshals its two paths to unmanaged ANSI strings for the native call.
 */
namespace Ixtarex.Engine
{
	using System;

	public class FileMover : System.IDisposable, INativeReference
	{
		[Ixtarex.Templates.TemplateIgnoreAttribute(true)]
		private nint self;

		protected event System.Action Disposing;

		private bool autoDestroy;

		protected void InitSelf(nint _self, bool autoDestroy = true)
		{
			if (autoDestroy)
				Disposing = CloseHandle;

			this.autoDestroy = autoDestroy;
			self = _self;
		}

		[Ixtarex.Templates.TemplateIgnoreAttribute(true)]
		nint INativeReference.Self
		{
			get
			{
				if (self == 0)
				{
					// A 0 handle triggers construction; if construction still yields 0, the getter
					// throws instead of returning an unusable handle.
					ConstructNative();
					if (self == 0)
						throw new System.NullReferenceException();
				}

				return self;
			}
		}

		private bool disposed = false;

		/// <inheritdoc/>
		void System.IDisposable.Dispose()
		{
			// The flag makes repeated Dispose calls do nothing after the first.
			if (!disposed)
			{
				if (Disposing != null)
					Disposing.Invoke();

				disposed = true;
			}
		}

		/// <inheritdoc/>
		public void Dispose()
		{
			((System.IDisposable)this).Dispose();
			System.GC.SuppressFinalize(this);
		}

		[System.Runtime.InteropServices.DllImport("__Internal", CallingConvention = System.Runtime.InteropServices.CallingConvention.Cdecl)]
		[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
		private static extern void FileMover_Destruct(System.IntPtr self);

		protected virtual void Dispose2(bool disposing)
		{
			FileMover_Destruct(self);

			// Zeroing the handle lets a later Self read build a fresh native object instead of
			// reusing the destroyed one.
			self = 0;
		}

		private void CloseHandle()
		{
			Dispose2(true);
		}

		[System.Runtime.InteropServices.DllImport("__Internal", CallingConvention = System.Runtime.InteropServices.CallingConvention.Cdecl)]
		[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
		private static extern System.IntPtr FileMover_Construct();

		protected virtual void ConstructNative()
		{
			self = FileMover_Construct();
			InitSelf(self);
		}

		/// <summary>
		/// Move a file on the device
		/// </summary>
		[System.Runtime.InteropServices.DllImport("__Internal", CallingConvention = System.Runtime.InteropServices.CallingConvention.Cdecl)]
		[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
		private static extern void FileMover_Move(System.IntPtr fromPath, System.IntPtr toPath);
		public static void Move(string fromPath, string toPath)
		{
			// Both strings are copied into unmanaged ANSI buffers that must be freed by hand; the
			// finally block frees them even when the native move throws.
			System.IntPtr fromPtr = System.Runtime.InteropServices.Marshal.StringToHGlobalAnsi(fromPath);
			System.IntPtr toPtr = System.Runtime.InteropServices.Marshal.StringToHGlobalAnsi(toPath);
			try
			{
				FileMover_Move(fromPtr, toPtr);
			}
			finally
			{
				System.Runtime.InteropServices.Marshal.FreeHGlobal(fromPtr);
				System.Runtime.InteropServices.Marshal.FreeHGlobal(toPtr);
			}
		}

	}
}
