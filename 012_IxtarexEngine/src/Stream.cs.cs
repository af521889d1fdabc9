/*
 * Wraps a native file stream, opened from a relative path plus a location kind and an open mode,
 * behind an internal handle class that calls exported native functions through P/Invoke. The
 * constructor copies the path into unmanaged ANSI memory and stores the returned native pointer in
 * self, which every instance call then passes as its first argument. Beyond byte reads and writes,
 * the class writes text by marshaling a string to a temporary ANSI buffer. It also registers a
 * per-stream file-changed callback that it keeps reachable in a field, and exposes a static call
 * that resets native existence caching. Dispose runs the Disposing handlers, then destroys the
 * owned native object and clears self.
 */
using System;
using System.Runtime.InteropServices;
using System.Runtime.CompilerServices;
using Ixtarex.Templates;

namespace Ixtarex.Engine
{
#pragma warning disable 1591

	internal partial class TalrolinStream_private
		: IDisposable
		, INativeReference
	{
		/// <summary>
		/// The delegate handed to native code is also kept in this static field, so it stays
		/// reachable after SetFileChangedFunction returns. If the delegate were collected, native
		/// code would be left calling a dead function pointer. The field is per instance, so each
		/// stream keeps its own callback, and each call replaces that stream's previous one.
		/// </summary>
		private FileChangedFunction fileChangedFunction;
		
		// Native handle, available through INativeReference
		[TemplateIgnore(true)]
		private IntPtr self;

		/// <summary>
		/// Disposing subscribers, invoked once from Dispose2 before self is cleared.
		/// </summary>
		private Action disposingHandlers;

		/// <summary>
		/// Chooses whether CloseHandle destroys the native object or only forgets the pointer.
		/// </summary>
		private	bool						autoDestroy;
		/// <summary>
		/// Makes Dispose a no-op after its first call.
		/// </summary>
		private bool						disposed;

		/// <summary>
		/// All imports bind by name to symbols exported from the running process with cdecl; bool
		/// arguments and results cross as a single byte.
		/// </summary>
		[DllImport("__Internal", EntryPoint="TalrolinStream_private_Destruct", CallingConvention=CallingConvention.Cdecl)][MethodImpl(MethodImplOptions.NoInlining)]
		private static extern void TalrolinStream_private_Destruct(IntPtr self);
		/// <summary>
		/// relativePath is a pointer to a NUL-terminated ANSI string or IntPtr.Zero; LocationType
		/// and OpenMode cross as their int values.
		/// </summary>
		[DllImport("__Internal", EntryPoint="TalrolinStream_private_Construct", CallingConvention=CallingConvention.Cdecl)][MethodImpl(MethodImplOptions.NoInlining)]
		private static extern IntPtr TalrolinStream_private_Construct(IntPtr relativePath, LocationType location, OpenMode mode);
		[DllImport("__Internal", EntryPoint="TalrolinStream_private_GetIsOpen", CallingConvention=CallingConvention.Cdecl)][MethodImpl(MethodImplOptions.NoInlining)][return: MarshalAs(UnmanagedType.U1)]
		private static extern bool TalrolinStream_private_GetIsOpen(IntPtr self);
		[DllImport("__Internal", EntryPoint="TalrolinStream_private_GetCanRead", CallingConvention=CallingConvention.Cdecl)][MethodImpl(MethodImplOptions.NoInlining)][return: MarshalAs(UnmanagedType.U1)]
		private static extern bool TalrolinStream_private_GetCanRead(IntPtr self);
		[DllImport("__Internal", EntryPoint="TalrolinStream_private_GetCanSeek", CallingConvention=CallingConvention.Cdecl)][MethodImpl(MethodImplOptions.NoInlining)][return: MarshalAs(UnmanagedType.U1)]
		private static extern bool TalrolinStream_private_GetCanSeek(IntPtr self);
		[DllImport("__Internal", EntryPoint="TalrolinStream_private_GetCanWrite", CallingConvention=CallingConvention.Cdecl)][MethodImpl(MethodImplOptions.NoInlining)][return: MarshalAs(UnmanagedType.U1)]
		private static extern bool TalrolinStream_private_GetCanWrite(IntPtr self);
		[DllImport("__Internal", EntryPoint="TalrolinStream_private_GetLength", CallingConvention=CallingConvention.Cdecl)][MethodImpl(MethodImplOptions.NoInlining)]
		private static extern int TalrolinStream_private_GetLength(IntPtr self);
		[DllImport("__Internal", EntryPoint="TalrolinStream_private_GetPosition", CallingConvention=CallingConvention.Cdecl)][MethodImpl(MethodImplOptions.NoInlining)]
		private static extern int TalrolinStream_private_GetPosition(IntPtr self);
		[DllImport("__Internal", EntryPoint="TalrolinStream_private_SetPosition", CallingConvention=CallingConvention.Cdecl)][MethodImpl(MethodImplOptions.NoInlining)]
		private static extern void TalrolinStream_private_SetPosition(IntPtr self, int pos);
		/// <summary>
		/// Takes no handle, so the result is not tied to any stream instance; the returned IntPtr
		/// is raw native memory, not a managed string.
		/// </summary>
		[DllImport("__Internal", EntryPoint="TalrolinStream_private_GetSavePath", CallingConvention=CallingConvention.Cdecl)][MethodImpl(MethodImplOptions.NoInlining)]
		private static extern IntPtr TalrolinStream_private_GetSavePath();
		[DllImport("__Internal", EntryPoint="TalrolinStream_private_GetCachePath", CallingConvention=CallingConvention.Cdecl)][MethodImpl(MethodImplOptions.NoInlining)]
		private static extern IntPtr TalrolinStream_private_GetCachePath();
		[DllImport("__Internal", EntryPoint="TalrolinStream_private_Flush", CallingConvention=CallingConvention.Cdecl)][MethodImpl(MethodImplOptions.NoInlining)]
		private static extern void TalrolinStream_private_Flush(IntPtr self);
		[DllImport("__Internal", EntryPoint="TalrolinStream_private_Seek", CallingConvention=CallingConvention.Cdecl)][MethodImpl(MethodImplOptions.NoInlining)]
		private static extern int TalrolinStream_private_Seek(IntPtr self, int pos, int seekOrigin);
		[DllImport("__Internal", EntryPoint="TalrolinStream_private_SetLength", CallingConvention=CallingConvention.Cdecl)][MethodImpl(MethodImplOptions.NoInlining)]
		private static extern void TalrolinStream_private_SetLength(IntPtr self, int length);
		[DllImport("__Internal", EntryPoint="TalrolinStream_private_Read", CallingConvention=CallingConvention.Cdecl)][MethodImpl(MethodImplOptions.NoInlining)]
		private static extern int TalrolinStream_private_Read(IntPtr self, IntPtr buffer, int offset, int count);
		[DllImport("__Internal", EntryPoint="TalrolinStream_private_Write", CallingConvention=CallingConvention.Cdecl)][MethodImpl(MethodImplOptions.NoInlining)]
		private static extern void TalrolinStream_private_Write(IntPtr self, IntPtr buffer, int offset, int count);
		/// <summary>
		/// Takes only a text pointer with no length argument, unlike Write, which takes buffer,
		/// offset and count.
		/// </summary>
		[DllImport("__Internal", EntryPoint="TalrolinStream_private_Write0", CallingConvention=CallingConvention.Cdecl)][MethodImpl(MethodImplOptions.NoInlining)]
		private static extern void TalrolinStream_private_Write0(IntPtr self, IntPtr text);
		/// <summary>
		/// These zip search path imports are static and take no stream handle.
		/// </summary>
		[DllImport("__Internal", EntryPoint="TalrolinStream_private_AddZipSearchPath", CallingConvention=CallingConvention.Cdecl)][MethodImpl(MethodImplOptions.NoInlining)]
		private static extern int TalrolinStream_private_AddZipSearchPath(IntPtr relativePath, LocationType location, [MarshalAs(UnmanagedType.U1)] bool threadLocal);
		[DllImport("__Internal", EntryPoint="TalrolinStream_private_AddZipSearchPath0", CallingConvention=CallingConvention.Cdecl)][MethodImpl(MethodImplOptions.NoInlining)]
		private static extern int TalrolinStream_private_AddZipSearchPath0(IntPtr absolutePath, [MarshalAs(UnmanagedType.U1)] bool threadLocal);
		[DllImport("__Internal", EntryPoint="TalrolinStream_private_RemoveZipSearchPath", CallingConvention=CallingConvention.Cdecl)][MethodImpl(MethodImplOptions.NoInlining)][return: MarshalAs(UnmanagedType.U1)]
		private static extern bool TalrolinStream_private_RemoveZipSearchPath(int id, [MarshalAs(UnmanagedType.U1)] bool threadLocal);
		[DllImport("__Internal", EntryPoint="TalrolinStream_private_ListZipDir", CallingConvention=CallingConvention.Cdecl)][MethodImpl(MethodImplOptions.NoInlining)]
		private static extern IntPtr TalrolinStream_private_ListZipDir(IntPtr relativePath, [MarshalAs(UnmanagedType.U1)] bool isRecursive);
		[DllImport("__Internal", EntryPoint="TalrolinStream_private_Exists", CallingConvention=CallingConvention.Cdecl)][MethodImpl(MethodImplOptions.NoInlining)][return: MarshalAs(UnmanagedType.U1)]
		private static extern bool TalrolinStream_private_Exists(IntPtr path);
		[DllImport("__Internal", EntryPoint="TalrolinStream_private_InvalidateExistenceCache", CallingConvention=CallingConvention.Cdecl)][MethodImpl(MethodImplOptions.NoInlining)]
		private static extern void TalrolinStream_private_InvalidateExistenceCache();
		[DllImport("__Internal", EntryPoint="TalrolinStream_private_SetFileChangedFunction", CallingConvention=CallingConvention.Cdecl)][MethodImpl(MethodImplOptions.NoInlining)]
		private static extern void TalrolinStream_private_SetFileChangedFunction(IntPtr self, FileChangedFunction function);
		[DllImport("__Internal", EntryPoint="TalrolinStream_private_ListDirAutoMake", CallingConvention=CallingConvention.Cdecl)][MethodImpl(MethodImplOptions.NoInlining)]
		private static extern IntPtr TalrolinStream_private_ListDirAutoMake(IntPtr path, IntPtr pattern);
		[DllImport("__Internal", EntryPoint="TalrolinStream_private_GetInternalStreamHandle", CallingConvention=CallingConvention.Cdecl)][MethodImpl(MethodImplOptions.NoInlining)]
		private static extern IntPtr TalrolinStream_private_GetInternalStreamHandle(IntPtr self);

		[MethodImpl(MethodImplOptions.NoInlining)]
		public TalrolinStream_private
		(
			string relativePath
			, LocationType location
			, OpenMode mode
		)
		{
			// The ANSI copy made by StringToHGlobalAnsi goes to native Construct, and a null
			// relativePath is sent as IntPtr.Zero; autoDestroy defaults to true, so this instance
			// owns the result.
			InitSelf
			(
				TalrolinStream_private_Construct
				(
					relativePath != null ? Marshal.StringToHGlobalAnsi(relativePath) : IntPtr.Zero
					, location
					, mode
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
		/// Handlers run while self still points at the live native stream.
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
			// Clearing disposed lets an object re-initialised through ConstructNative be disposed
			// again.
			disposed		= false;
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		private void CloseHandle()
		{
			// Only owned handles are destroyed; borrowed ones are just dropped.
			if (autoDestroy)
			{
				TalrolinStream_private_Destruct(self);
			}
			// Later calls then pass IntPtr.Zero rather than a destroyed pointer.
			self = IntPtr.Zero;
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		void IDisposable.Dispose()
		{
			if(!disposed)
			{
				// Set before Dispose2 so that a handler calling Dispose again returns immediately.
				disposed = true;
				Dispose2(true);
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
			// Order matters here: handlers run first, then the handle is closed and zeroed.
			disposingHandlers?.Invoke();
			CloseHandle();
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		protected virtual void ConstructNative
		(
			string relativePath
			, LocationType location
			, OpenMode mode
		)
		{
			// Repeats the constructor's path so a derived class can rebuild the native stream
			// through this virtual hook.
			InitSelf
			(
				TalrolinStream_private_Construct
				(
					relativePath != null ? Marshal.StringToHGlobalAnsi(relativePath) : IntPtr.Zero
					, location
					, mode
				)
			);
		}

		/// <summary>
		/// Reads up to count bytes into buffer at offset; answers the number read.
		/// </summary>
		[MethodImpl(MethodImplOptions.NoInlining)]
		public int Read(IntPtr buffer, int offset, int count)
		{
			// offset and count reach native code unchanged; the caller keeps them within the
			// memory at buffer.
			return TalrolinStream_private_Read(self, buffer, offset, count);
		}

		/// <summary>
		/// Moves to pos from seekOrigin (a SeekOrigin value); answers the new position.
		/// </summary>
		[MethodImpl(MethodImplOptions.NoInlining)]
		public int Seek(int pos, int seekOrigin)
		{
			// seekOrigin 0, 1 and 2 mean Begin, Current and End, as in SeekOrigin, so Seek(0, 2)
			// asks native code to move to the end.
			return TalrolinStream_private_Seek(self, pos, seekOrigin);
		}

		/// <summary>
		/// This instance method shares its name with the static import; the two are told apart by
		/// their parameter lists, and this one supplies self.
		/// </summary>
		[MethodImpl(MethodImplOptions.NoInlining)]
		public IntPtr TalrolinStream_private_GetInternalStreamHandle()
		{
			return TalrolinStream_private_GetInternalStreamHandle(self);
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public void Flush()
		{
			TalrolinStream_private_Flush
			(
				self
			);
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public void SetLength(int length)
		{
			TalrolinStream_private_SetLength
			(
				self
				, length
			);
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public void Write(IntPtr buffer, int offset, int count)
		{
			TalrolinStream_private_Write
			(
				self
				, buffer
				, offset
				, count
			);
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public void Write(string text)
		{
			// Copies the string into unmanaged, NUL-terminated ANSI memory for the native call.
			IntPtr textPtr = Marshal.StringToHGlobalAnsi(text);
			try
			{
				TalrolinStream_private_Write0
				(
					self
					, textPtr
				);
			}
			finally
			{
				// The finally block frees the copy even if the native call throws, since nothing
				// else holds this pointer.
				Marshal.FreeHGlobal(textPtr);
			}
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public static void InvalidateExistenceCache()
		{
			// Static and handle-free, so it is not tied to any stream instance.
			TalrolinStream_private_InvalidateExistenceCache();
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public void SetFileChangedFunction(FileChangedFunction function)
		{
			// Stored before the native call so the delegate is already reachable when native code
			// receives it; passing null stores null and hands native code a null function pointer.
			this.fileChangedFunction = function;
			TalrolinStream_private_SetFileChangedFunction(self, function);
		}

		/// <summary>
		/// This property and the ones after it query native code on each access; no value is cached
		/// on the managed side.
		/// </summary>
		public bool IsOpen
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			get
			{
				return TalrolinStream_private_GetIsOpen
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
				return TalrolinStream_private_GetCanRead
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
				return TalrolinStream_private_GetCanSeek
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
				return TalrolinStream_private_GetCanWrite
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
				return TalrolinStream_private_GetLength
				(
					self
				);
			}
		}

		/// <summary>
		/// Position is an int on this side; the setter passes value unchanged to native
		/// SetPosition.
		/// </summary>
		public int Position
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			get
			{
				return TalrolinStream_private_GetPosition
				(
					self
				);
			}
			[MethodImpl(MethodImplOptions.NoInlining)]
			set
			{
				TalrolinStream_private_SetPosition
				(
					self
					, value
				);
			}
		}

		/// <summary>
		/// Signature of the callback that native code invokes with a path; the argument is
		/// marshaled to a managed string on each call.
		/// </summary>
		public delegate void FileChangedFunction(string path);

		/// <summary>
		/// Members cross to native code as int: Asset 0, Save 1, Cache 2, AssetBuiltWin 3, so
		/// reordering or inserting members changes what native code receives.
		/// </summary>
		public enum LocationType : int
		{
			Asset
			, Save
			, Cache
			, AssetBuiltWin
		}
		/// <summary>
		/// Members also cross as int: Read 0, Write 1, WriteCompressed 2, Append 3.
		/// </summary>
		public enum OpenMode : int
		{
			Read
			, Write
			, WriteCompressed
			, Append
		}
	}

#pragma warning restore 1591
}
