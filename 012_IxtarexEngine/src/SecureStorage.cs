/*
 * Stores, reads and deletes string values by key in a native secure store through static methods.
 * Each method copies its strings into native memory, calls one export, and frees that memory in a
 * finally block. The instance side is only a disposal wrapper around a native pointer that nothing
 * here sets. Dispose raises Disposing through the explicit Dispose first, then destructs a
 * non-zero pointer, but only when the wrapper owns it.
 */
using System;
using System.Runtime.InteropServices;
using System.Runtime.CompilerServices;
using Ixtarex.Templates;
using Ixtarex.Collections;
using Ixtarex.Logs;
using Ixtarex.Aspects;
using Ixtarex.Engine;

namespace Ixtarex.Engine
{
    public class SecureStorage : IDisposable, INativeReference
	{
		
		/// <summary>
		/// Stays IntPtr.Zero for instances made by the public constructor, since only InitSelf
		/// assigns it.
		/// </summary>
		[TemplateIgnore(true)] private IntPtr self;

		protected event Action Disposing;

		private Action closeHandleCallback;
		/// <summary>
		/// False until InitSelf sets it; while false, Dispose does nothing at all.
		/// </summary>
		private Boolean autoDestroy;
		private Boolean disposed;
		
		#region Internal Methods
		
		[DllImport("__Internal", CallingConvention = CallingConvention.Cdecl, EntryPoint = "SecureStorage_Destruct")]
		[MethodImplAttribute(MethodImplOptions.NoInlining)]
		private static extern void SecureStorage_Destruct(IntPtr self);

		[DllImport("__Internal", CallingConvention = CallingConvention.Cdecl, EntryPoint = "SecureStorage_SaveValue")]
		[MethodImplAttribute(MethodImplOptions.NoInlining)]
		private static extern StorageError SecureStorage_SaveValue(IntPtr key, IntPtr value);

		[DllImport("__Internal", CallingConvention = CallingConvention.Cdecl, EntryPoint = "SecureStorage_GetValue_private")]
		[MethodImplAttribute(MethodImplOptions.NoInlining)]
		private static extern IntPtr SecureStorage_GetValue_private(IntPtr key);

		[DllImport("__Internal", CallingConvention = CallingConvention.Cdecl, EntryPoint = "SecureStorage_DeleteValue")]
		[MethodImplAttribute(MethodImplOptions.NoInlining)]
		private static extern StorageError SecureStorage_DeleteValue(IntPtr key);

		#endregion
		
		[TemplateIgnore(true)] IntPtr INativeReference.Self { [MethodImpl(MethodImplOptions.NoInlining)] get {return self;} }
		
		[MethodImplAttribute(MethodImplOptions.NoInlining)]
		protected void InitSelf(IntPtr _self, Boolean autoDestroy = true)
		{
			this.autoDestroy = autoDestroy;
			this.self = _self;
		}

		[MethodImplAttribute(MethodImplOptions.NoInlining)]
		private void CloseHandle()
		{
			System.Action obj = closeHandleCallback;
			obj?.Invoke();
		}
		
		/// <summary>
		/// Only raises Disposing and sets the flag. Native destruction happens afterwards in
		/// Dispose2, so handlers still see the pointer set.
		/// </summary>
		[MethodImplAttribute(MethodImplOptions.NoInlining)]
		void IDisposable.Dispose()
		{
			// Releases the resources associated with the current object.

			if (this.disposed)
				return;

			this.Disposing?.Invoke();

			this.disposed = true;
		}
		
		[MethodImplAttribute(MethodImplOptions.NoInlining)]
		public void Dispose()
		{
			// Releases the resources associated with the current object.
			this.Dispose2(true);
			GC.SuppressFinalize(this);
		}
		
		[MethodImplAttribute(MethodImplOptions.NoInlining)]
		protected virtual void Dispose2(bool disposing)
		{
			// Releases the resources associated with the current object.
			// The disposing argument must be set to false if this is called by a finalizer.

			if (autoDestroy)
			{
				((IDisposable)this).Dispose();
				// The guard skips the destruct call when no pointer was ever set or an earlier
				// Dispose already cleared it.
				if (this.self != IntPtr.Zero)
				{
					SecureStorage_Destruct(((INativeReference)this).Self);
					this.self = IntPtr.Zero;
				}
			}
		}

		/// <summary>
		/// Creates no native object; self stays IntPtr.Zero.
		/// </summary>
		[MethodImplAttribute(MethodImplOptions.NoInlining)]
		public SecureStorage()
		{
		}

		/// <summary>
		/// Saves value under key in the device's secure store.
		/// </summary>
		[MethodImplAttribute(MethodImplOptions.NoInlining)]
		public static StorageError SaveValue(string key, string value)
		{
			// Both strings are copied to native memory before the call, and the finally block
			// frees them even if the call throws.
			IntPtr keyPtr = Utils.PointerHelper.PointerFromString(key);
			IntPtr valuePtr = Utils.PointerHelper.PointerFromString(value);
			try
			{
				return SecureStorage_SaveValue(keyPtr, valuePtr);
			}
			finally
			{
				Utils.PointerHelper.Free(keyPtr);
				Utils.PointerHelper.Free(valuePtr);
			}
		}

		/// <summary>
		/// The value saved under key, or null when there is none.
		/// </summary>
		[MethodImplAttribute(MethodImplOptions.NoInlining)]
		public static string GetValue(string key)
		{
			IntPtr keyPtr = Utils.PointerHelper.PointerFromString(key);
			try
			{
				// The returned pointer is only read as an ANSI string and is not freed here.
				IntPtr value = SecureStorage_GetValue_private(keyPtr);
				// A zero pointer becomes null, so a missing key differs from a stored empty value.
				return value == IntPtr.Zero ? null : Marshal.PtrToStringAnsi(value);
			}
			finally
			{
				Utils.PointerHelper.Free(keyPtr);
			}
		}

		[MethodImplAttribute(MethodImplOptions.NoInlining)]
		public static StorageError DeleteValue(string key)
		{
			// The key buffer is freed in the finally block whatever the native call returns or
			// throws.
			IntPtr keyPtr = Utils.PointerHelper.PointerFromString(key);
			try
			{
				return SecureStorage_DeleteValue(keyPtr);
			}
			finally
			{
				Utils.PointerHelper.Free(keyPtr);
			}
		}
    }
}
