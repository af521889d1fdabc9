/*
 * Wraps a natively allocated memory stream in two layers: an internal handle class that calls
 * exported native functions through P/Invoke, and a public System.IO.Stream subclass that forwards
 * each Stream member to that handle. The handle class stores the pointer returned by native
 * Construct in self and passes it as the first argument of every other native call. Stream methods
 * that take byte arrays pin the array with fixed and pass its address, and 64-bit lengths,
 * positions and offsets are narrowed to int before they cross. Disposing the Stream disposes the
 * handle, which runs its Disposing handlers and then destroys the native object if it owns it.
 */
using System;
using System.IO;
using System.Runtime.InteropServices;
using System.Runtime.CompilerServices;
using Ixtarex.Templates;

namespace Ixtarex.Engine
{
#pragma warning disable 1591

	internal partial class TalrolinMemoryStream_private
		: IDisposable
		, INativeReference
	{
		// Native handle, available through INativeReference
		[TemplateIgnore(true)]
		private IntPtr self;

		/// <summary>
		/// Subscribers of the Disposing event, invoked from Dispose2 before the native handle is
		/// released.
		/// </summary>
		private Action disposingHandlers;

		/// <summary>
		/// When true, CloseHandle destroys the native object; when false the pointer is only
		/// forgotten.
		/// </summary>
		private	bool						autoDestroy;
		/// <summary>
		/// Set by the first Dispose call so that every later call does nothing.
		/// </summary>
		private bool						disposed;

		/// <summary>
		/// Each import binds by name to a symbol exported from the running process itself
		/// ("__Internal") with cdecl; bools cross as a single byte (U1) so both sides agree on
		/// their size.
		/// </summary>
		[DllImport("__Internal", EntryPoint="TalrolinMemoryStream_private_Destruct", CallingConvention=CallingConvention.Cdecl)][MethodImpl(MethodImplOptions.NoInlining)]
		private static extern void TalrolinMemoryStream_private_Destruct(IntPtr self);
		[DllImport("__Internal", EntryPoint="TalrolinMemoryStream_private_Construct", CallingConvention=CallingConvention.Cdecl)][MethodImpl(MethodImplOptions.NoInlining)]
		private static extern IntPtr TalrolinMemoryStream_private_Construct([MarshalAs(UnmanagedType.U1)] bool deleteWhenDestroyed, uint size, IntPtr buffer);
		[DllImport("__Internal", EntryPoint="TalrolinMemoryStream_private_GetIsOpen", CallingConvention=CallingConvention.Cdecl)][MethodImpl(MethodImplOptions.NoInlining)][return: MarshalAs(UnmanagedType.U1)]
		private static extern bool TalrolinMemoryStream_private_GetIsOpen(IntPtr self);
		[DllImport("__Internal", EntryPoint="TalrolinMemoryStream_private_GetCanRead", CallingConvention=CallingConvention.Cdecl)][MethodImpl(MethodImplOptions.NoInlining)][return: MarshalAs(UnmanagedType.U1)]
		private static extern bool TalrolinMemoryStream_private_GetCanRead(IntPtr self);
		[DllImport("__Internal", EntryPoint="TalrolinMemoryStream_private_GetCanSeek", CallingConvention=CallingConvention.Cdecl)][MethodImpl(MethodImplOptions.NoInlining)][return: MarshalAs(UnmanagedType.U1)]
		private static extern bool TalrolinMemoryStream_private_GetCanSeek(IntPtr self);
		[DllImport("__Internal", EntryPoint="TalrolinMemoryStream_private_GetCanWrite", CallingConvention=CallingConvention.Cdecl)][MethodImpl(MethodImplOptions.NoInlining)][return: MarshalAs(UnmanagedType.U1)]
		private static extern bool TalrolinMemoryStream_private_GetCanWrite(IntPtr self);
		/// <summary>
		/// Lengths and positions cross as 32-bit int, so the Stream wrapper narrows its long values
		/// before reaching these.
		/// </summary>
		[DllImport("__Internal", EntryPoint="TalrolinMemoryStream_private_GetLength", CallingConvention=CallingConvention.Cdecl)][MethodImpl(MethodImplOptions.NoInlining)]
		private static extern int TalrolinMemoryStream_private_GetLength(IntPtr self);
		[DllImport("__Internal", EntryPoint="TalrolinMemoryStream_private_SetLength", CallingConvention=CallingConvention.Cdecl)][MethodImpl(MethodImplOptions.NoInlining)]
		private static extern void TalrolinMemoryStream_private_SetLength(IntPtr self, int length);
		[DllImport("__Internal", EntryPoint="TalrolinMemoryStream_private_GetPosition", CallingConvention=CallingConvention.Cdecl)][MethodImpl(MethodImplOptions.NoInlining)]
		private static extern int TalrolinMemoryStream_private_GetPosition(IntPtr self);
		[DllImport("__Internal", EntryPoint="TalrolinMemoryStream_private_SetPosition", CallingConvention=CallingConvention.Cdecl)][MethodImpl(MethodImplOptions.NoInlining)]
		private static extern void TalrolinMemoryStream_private_SetPosition(IntPtr self, int pos);
		[DllImport("__Internal", EntryPoint="TalrolinMemoryStream_private_Flush", CallingConvention=CallingConvention.Cdecl)][MethodImpl(MethodImplOptions.NoInlining)]
		private static extern void TalrolinMemoryStream_private_Flush(IntPtr self);
		/// <summary>
		/// seekOrigin is the int value of a SeekOrigin member: Begin 0, Current 1, End 2.
		/// </summary>
		[DllImport("__Internal", EntryPoint="TalrolinMemoryStream_private_Seek", CallingConvention=CallingConvention.Cdecl)][MethodImpl(MethodImplOptions.NoInlining)]
		private static extern int TalrolinMemoryStream_private_Seek(IntPtr self, int pos, int seekOrigin);
		[DllImport("__Internal", EntryPoint="TalrolinMemoryStream_private_Read", CallingConvention=CallingConvention.Cdecl)][MethodImpl(MethodImplOptions.NoInlining)]
		private static extern int TalrolinMemoryStream_private_Read(IntPtr self, IntPtr buffer, int offset, int count);
		[DllImport("__Internal", EntryPoint="TalrolinMemoryStream_private_Write", CallingConvention=CallingConvention.Cdecl)][MethodImpl(MethodImplOptions.NoInlining)]
		private static extern void TalrolinMemoryStream_private_Write(IntPtr self, IntPtr buffer, int offset, int count);
		/// <summary>
		/// Returns a native pointer obtained from self; the public wrapper exposes it as
		/// NativeStreamHandle.
		/// </summary>
		[DllImport("__Internal", EntryPoint="TalrolinMemoryStream_private_GetInternalStreamHandle", CallingConvention=CallingConvention.Cdecl)][MethodImpl(MethodImplOptions.NoInlining)]
		private static extern IntPtr TalrolinMemoryStream_private_GetInternalStreamHandle(IntPtr self);

		[MethodImpl(MethodImplOptions.NoInlining)]
		public TalrolinMemoryStream_private
		(
			bool deleteWhenDestroyed
			, uint size
			, IntPtr buffer
		)
		{
			// The pointer returned by Construct becomes self with autoDestroy at its default of
			// true, so this instance owns the native object and destroys it on dispose.
			InitSelf
			(
				TalrolinMemoryStream_private_Construct
				(
					deleteWhenDestroyed
					, size
					, buffer
				)
			);
		}

		// Internal handle, available through INativeReference
		[TemplateIgnore(true)]
		IntPtr INativeReference.Self
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			get { return self; }
		}

		/// <summary>
		/// Raised from Dispose2 while self is still valid, so handlers can still make native calls
		/// on this stream.
		/// </summary>
		protected event Action Disposing
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			add { disposingHandlers += value; }
			[MethodImpl(MethodImplOptions.NoInlining)]
			remove { disposingHandlers -= value; }
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		protected void InitSelf(IntPtr _self, bool autoDestroy = true)
		{
			self			= _self;
			this.autoDestroy = autoDestroy;
			// Resetting disposed lets a wrapper re-initialised through ConstructNative be disposed
			// again.
			disposed		= false;
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		private void CloseHandle()
		{
			// Only an owned handle is destroyed; a borrowed one is just dropped.
			if (autoDestroy)
			{
				TalrolinMemoryStream_private_Destruct(self);
			}
			// After this, any member called on a disposed object passes IntPtr.Zero to native code
			// instead of a destroyed pointer.
			self = IntPtr.Zero;
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		void IDisposable.Dispose()
		{
			if(!disposed)
			{
				// The flag is set before Dispose2 runs, so a Disposing handler that calls Dispose
				// again returns at once instead of destroying twice.
				disposed = true;
				Dispose2(true);
				// Tells the runtime that finalization is not needed, since cleanup has already
				// run.
				GC.SuppressFinalize(this);
			}
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public void Dispose()
		{
			((IDisposable)this).Dispose();
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		protected virtual void Dispose2(bool disposing)
		{
			// Handlers run first and the handle is closed after; reversing the order would hand
			// handlers a zeroed self.
			disposingHandlers?.Invoke();
			CloseHandle();
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		protected virtual void ConstructNative
		(
			[MarshalAs(UnmanagedType.U1)] bool deleteWhenDestroyed
			, uint size
			, IntPtr buffer
		)
		{
			// Follows the same path as the constructor, exposed as a virtual hook so a derived
			// class can build the native object itself.
			InitSelf(TalrolinMemoryStream_private_Construct(deleteWhenDestroyed, size, buffer));
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public void SetLength(int length)
		{
			TalrolinMemoryStream_private_SetLength
			(
				self
				, length
			);
		}

		/// <summary>
		/// Reads up to count bytes into buffer at offset; answers the number read.
		/// </summary>
		[MethodImpl(MethodImplOptions.NoInlining)]
		public int Read(IntPtr buffer, int offset, int count)
		{
			// The caller must keep offset + count within the memory that buffer points at; nothing
			// is checked on this side.
			return TalrolinMemoryStream_private_Read(self, buffer, offset, count);
		}

		/// <summary>
		/// Moves to pos from seekOrigin (a SeekOrigin value); answers the new position.
		/// </summary>
		[MethodImpl(MethodImplOptions.NoInlining)]
		public int Seek(int pos, int seekOrigin)
		{
			return TalrolinMemoryStream_private_Seek(self, pos, seekOrigin);
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public IntPtr TalrolinMemoryStream_private_GetInternalStreamHandle()
		{
			return TalrolinMemoryStream_private_GetInternalStreamHandle(self);
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public void Flush()
		{
			TalrolinMemoryStream_private_Flush
			(
				self
			);
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public void Write(IntPtr buffer, int offset, int count)
		{
			TalrolinMemoryStream_private_Write
			(
				self
				, buffer
				, offset
				, count
			);
		}

		/// <summary>
		/// This property and the ones after it query native state on every read; nothing is cached
		/// on the managed side.
		/// </summary>
		public bool IsOpen
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			get
			{
				return TalrolinMemoryStream_private_GetIsOpen
				(
					self
				);
			}
		}

		public bool CanRead
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			get
			{
				return TalrolinMemoryStream_private_GetCanRead
				(
					self
				);
			}
		}

		public bool CanSeek
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			get
			{
				return TalrolinMemoryStream_private_GetCanSeek
				(
					self
				);
			}
		}

		public bool CanWrite
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			get
			{
				return TalrolinMemoryStream_private_GetCanWrite
				(
					self
				);
			}
		}

		public int Length
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			get
			{
				return TalrolinMemoryStream_private_GetLength
				(
					self
				);
			}
		}

		public int Position
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			get
			{
				return TalrolinMemoryStream_private_GetPosition
				(
					self
				);
			}
			[MethodImpl(MethodImplOptions.NoInlining)]
			set
			{
				TalrolinMemoryStream_private_SetPosition
				(
					self
					, value
				);
			}
		}

	}

	public partial class TalrolinMemoryStream : Stream
	{
		/// <summary>
		/// The handle object that every Stream member below forwards to.
		/// </summary>
		TalrolinMemoryStream_private mNativeStream;
		byte[] mBuffer;

		[MethodImpl(MethodImplOptions.NoInlining)]
		protected override void Dispose(bool disposing)
		{
			// Disposes the handle, which runs its Disposing handlers and destroys the native
			// stream if it owns it.
			mNativeStream.Dispose();
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public override void Write(byte[] buffer, int offset, int count)
		{
			// fixed pins buffer for the duration of the native call so the garbage collector
			// cannot move it; a null or empty array yields a null pointer, passed on as
			// IntPtr.Zero.
			unsafe
			{
				// Create pointer from managed byte array
				fixed ( byte* p_buffer = buffer )
				{
					// Write directly to the pointer
					mNativeStream.Write((IntPtr)p_buffer, offset, count);
				}
			}
		}

		/// <summary>
		/// Exposes the pointer that native GetInternalStreamHandle returns for this stream.
		/// </summary>
		public IntPtr NativeStreamHandle
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			get { return mNativeStream.TalrolinMemoryStream_private_GetInternalStreamHandle(); }
		}

		public bool IsOpen
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			get { return mNativeStream.IsOpen; }
		}

		public override bool CanRead
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			get { return mNativeStream.CanRead; }
		}
		
		public override bool CanSeek
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			get { return mNativeStream.CanSeek; }
		}

		public override bool CanWrite
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			get { return mNativeStream.CanWrite; }
		}

		/// <summary>
		/// The native int length widens to long without loss.
		/// </summary>
		public override long Length
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			get { return mNativeStream.Length; }
		}

		public override long Position
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			get { return mNativeStream.Position; }
			[MethodImpl(MethodImplOptions.NoInlining)]
			set
			{
				// Positions must fit in int; the cast keeps only the low 32 bits, so 4294967306
				// (2^32 + 10) becomes 10.
				mNativeStream.Position = (int)value;
			}
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public override void Flush()
		{
			mNativeStream.Flush();
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public override int Read(byte[] buffer, int offset, int count)
		{
			unsafe
			{
				// Pins buffer the same way Write does; the returned count comes straight from the
				// native Read.
				fixed ( byte* p_buffer = buffer )
				{
					return mNativeStream.Read((IntPtr)p_buffer, offset, count);
				}
			}
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public override long Seek(long offset, SeekOrigin origin)
		{
			// For example, Seek(-4, SeekOrigin.End) becomes native Seek(self, -4, 2), and the
			// native int result widens to the long return value.
			return mNativeStream.Seek((int)offset, (int)origin);
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public override void SetLength(long value)
		{
			// Lengths above int.MaxValue cannot be represented after this cast.
			mNativeStream.SetLength((int)value);
		}
	}

#pragma warning restore 1591
}
