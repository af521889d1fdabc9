/*
 * Wraps a native movie object reached through a raw handle. The constructor creates the native
 * object, loads the named file, and copies its frame rate and exported symbol names into managed
 * fields. Every public method forwards to a native entry point with the stored handle, which is
 * set at construction and zeroed at disposal. Disposal first runs the Disposing handlers, one of
 * which unloads the file, then destroys the native object.
 */
using System;
using System.Collections.Generic;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;
using System.Text;
using Ixtarex.Engine.UI.Flash;
using Ixtarex.Templates;

namespace Ixtarex.Engine
{
	public class SWFFile : IDisposable, INativeReference
	{
		/// <summary>
		/// Native object handle passed as the first argument of every extern call; it reads as 0
		/// once CloseHandle has run.
		/// </summary>
		[TemplateIgnore(true)]
		private nint self;

		/// <summary>
		/// Handlers added through the protected Disposing event; Dispose2 calls them once and then
		/// clears the list.
		/// </summary>
		private Action disposingHandler;

		/// <summary>
		/// When false, Dispose does nothing, so this wrapper never unloads or destroys the native
		/// object.
		/// </summary>
		private bool autoDestroy;

		/// <summary>
		/// Set only by CloseHandle, so a second Dispose after a successful close is a no-op.
		/// </summary>
		private bool disposed;

		/// <summary>
		/// Holds the name given to the constructor; later calls to load do not update it.
		/// </summary>
		public string filename;

		public Dictionary<int, CharacterDefinition> definitions;

		/// <summary>
		/// Maps an exported character id to its symbol name; each load replaces it with a new
		/// dictionary.
		/// </summary>
		public Dictionary<int, string> symbolMapping;

		private static TimeSpan defaultFrameTime;

		/// <summary>
		/// The constructor writes this field directly with the default, and GetSWFDataFromNative
		/// then overwrites it through FrameTime once the file reports a rate.
		/// </summary>
		private TimeSpan frameTime;

		private MenuManager MenuManager
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			get;
		}

		public static TimeSpan DefaultFrameTime
		{
			get
			{
				return defaultFrameTime;
			}
			[MethodImpl(MethodImplOptions.NoInlining)]
			private set
			{
				defaultFrameTime = value;
			}
		}

		public TimeSpan FrameTime
		{
			get
			{
				return frameTime;
			}
			[MethodImpl(MethodImplOptions.NoInlining)]
			private set
			{
				frameTime = value;
			}
		}

		/// <summary>
		/// "__Internal" resolves these entry points inside the running process rather than in a
		/// separate library.
		/// </summary>
		[DllImport("__Internal", CallingConvention = CallingConvention.Cdecl, EntryPoint = "SWFFile_Destruct")]
		[MethodImpl(MethodImplOptions.NoInlining)]
		private static extern void SWFFile_Destruct(nint self);

		[DllImport("__Internal", CallingConvention = CallingConvention.Cdecl, EntryPoint = "SWFFile_Construct")]
		[MethodImpl(MethodImplOptions.NoInlining)]
		private static extern nint SWFFile_Construct();

		[DllImport("__Internal", CallingConvention = CallingConvention.Cdecl, EntryPoint = "SWFFile_load")]
		[MethodImpl(MethodImplOptions.NoInlining)]
		private static extern void SWFFile_load(nint self, nint fname);

		[DllImport("__Internal", CallingConvention = CallingConvention.Cdecl, EntryPoint = "SWFFile_Unload")]
		[MethodImpl(MethodImplOptions.NoInlining)]
		private static extern void SWFFile_Unload(nint self);

		[DllImport("__Internal", CallingConvention = CallingConvention.Cdecl, EntryPoint = "SWFFile_GetFPS")]
		[MethodImpl(MethodImplOptions.NoInlining)]
		private static extern int SWFFile_GetFPS(nint self);

		[DllImport("__Internal", CallingConvention = CallingConvention.Cdecl, EntryPoint = "SWFFile_getCharactersCount")]
		[MethodImpl(MethodImplOptions.NoInlining)]
		private static extern int SWFFile_getCharactersCount(nint self);

		[DllImport("__Internal", CallingConvention = CallingConvention.Cdecl, EntryPoint = "SWFFile_getCharacterIds")]
		[MethodImpl(MethodImplOptions.NoInlining)]
		private static extern void SWFFile_getCharacterIds(nint self, nint ids);

		[DllImport("__Internal", CallingConvention = CallingConvention.Cdecl, EntryPoint = "SWFFile_getCharacterTypes")]
		[MethodImpl(MethodImplOptions.NoInlining)]
		private static extern void SWFFile_getCharacterTypes(nint self, nint types);

		[DllImport("__Internal", CallingConvention = CallingConvention.Cdecl, EntryPoint = "SWFFile_getFrameCount")]
		[MethodImpl(MethodImplOptions.NoInlining)]
		private static extern int SWFFile_getFrameCount(nint self, int id);

		[DllImport("__Internal", CallingConvention = CallingConvention.Cdecl, EntryPoint = "SWFFile_getPlaylistEventCount")]
		[MethodImpl(MethodImplOptions.NoInlining)]
		private static extern int SWFFile_getPlaylistEventCount(nint self, int id, int frame);

		/// <summary>
		/// U1 marshals the native return as a one-byte bool instead of the default four-byte BOOL.
		/// </summary>
		[DllImport("__Internal", CallingConvention = CallingConvention.Cdecl, EntryPoint = "SWFFile_getPlaylistEvent")]
		[return: MarshalAs(UnmanagedType.U1)]
		[MethodImpl(MethodImplOptions.NoInlining)]
		private static extern bool SWFFile_getPlaylistEvent(nint self, int id, int frame, int eventNo, nint swf);

		[DllImport("__Internal", CallingConvention = CallingConvention.Cdecl, EntryPoint = "SWFFile_GetFilter")]
		[return: MarshalAs(UnmanagedType.U1)]
		[MethodImpl(MethodImplOptions.NoInlining)]
		private static extern bool SWFFile_GetFilter(nint self, int id, int frame, int eventNo, int filterIndex, nint data);

		[DllImport("__Internal", CallingConvention = CallingConvention.Cdecl, EntryPoint = "SWFFile_getFrameLabelCount")]
		[MethodImpl(MethodImplOptions.NoInlining)]
		private static extern int SWFFile_getFrameLabelCount(nint self, int id);

		[DllImport("__Internal", CallingConvention = CallingConvention.Cdecl, EntryPoint = "SWFFile_getFrameLabel")]
		[MethodImpl(MethodImplOptions.NoInlining)]
		private static extern void SWFFile_getFrameLabel(nint self, int id, int frame, nint label);

		[DllImport("__Internal", CallingConvention = CallingConvention.Cdecl, EntryPoint = "SWFFile_GetEditTextDefinition")]
		[return: MarshalAs(UnmanagedType.U1)]
		[MethodImpl(MethodImplOptions.NoInlining)]
		private static extern bool SWFFile_GetEditTextDefinition(nint self, int id, nint data);

		[DllImport("__Internal", CallingConvention = CallingConvention.Cdecl, EntryPoint = "SWFFile_GetBitmapTexture")]
		[MethodImpl(MethodImplOptions.NoInlining)]
		private static extern nint SWFFile_GetBitmapTexture(nint self, int id);

		[DllImport("__Internal", CallingConvention = CallingConvention.Cdecl, EntryPoint = "SWFFile_getSymbolCount")]
		[MethodImpl(MethodImplOptions.NoInlining)]
		private static extern int SWFFile_getSymbolCount(nint self);

		[DllImport("__Internal", CallingConvention = CallingConvention.Cdecl, EntryPoint = "SWFFile_getSymbols")]
		[MethodImpl(MethodImplOptions.NoInlining)]
		private static extern void SWFFile_getSymbols(nint self, nint s);

		/// <summary>
		/// The native side fills the StringBuilder as an ANSI buffer; length passes the buffer's
		/// capacity.
		/// </summary>
		[DllImport("__Internal", CallingConvention = CallingConvention.Cdecl, EntryPoint = "SWFFile_getSymbol")]
		[MethodImpl(MethodImplOptions.NoInlining)]
		private static extern void SWFFile_getSymbol(nint self, int id, [MarshalAs(UnmanagedType.LPStr)] StringBuilder symb, int length);

		[DllImport("__Internal", CallingConvention = CallingConvention.Cdecl, EntryPoint = "SWFFile_getImportURLCount")]
		[MethodImpl(MethodImplOptions.NoInlining)]
		private static extern int SWFFile_getImportURLCount(nint self);

		[DllImport("__Internal", CallingConvention = CallingConvention.Cdecl, EntryPoint = "SWFFile_getImportURL")]
		[return: MarshalAs(UnmanagedType.U1)]
		[MethodImpl(MethodImplOptions.NoInlining)]
		private static extern bool SWFFile_getImportURL(nint self, int index, [MarshalAs(UnmanagedType.LPStr)] StringBuilder url, int length);

		[DllImport("__Internal", CallingConvention = CallingConvention.Cdecl, EntryPoint = "SWFFile_GetCameraDistance")]
		[MethodImpl(MethodImplOptions.NoInlining)]
		private static extern float SWFFile_GetCameraDistance(nint self);

		[DllImport("__Internal", CallingConvention = CallingConvention.Cdecl, EntryPoint = "SWFFile_BeginRender")]
		[MethodImpl(MethodImplOptions.NoInlining)]
		private static extern void SWFFile_BeginRender(nint self, nint viewport);

		[DllImport("__Internal", CallingConvention = CallingConvention.Cdecl, EntryPoint = "SWFFile_EndRender")]
		[MethodImpl(MethodImplOptions.NoInlining)]
		private static extern void SWFFile_EndRender(nint self);

		[DllImport("__Internal", CallingConvention = CallingConvention.Cdecl, EntryPoint = "SWFFile_BeginPreRender")]
		[MethodImpl(MethodImplOptions.NoInlining)]
		private static extern void SWFFile_BeginPreRender(nint self);

		[DllImport("__Internal", CallingConvention = CallingConvention.Cdecl, EntryPoint = "SWFFile_EndPreRender")]
		[MethodImpl(MethodImplOptions.NoInlining)]
		private static extern void SWFFile_EndPreRender(nint self);

		[DllImport("__Internal", CallingConvention = CallingConvention.Cdecl, EntryPoint = "SWFFile_ResetGlyphTextureCaches")]
		[MethodImpl(MethodImplOptions.NoInlining)]
		private static extern void SWFFile_ResetGlyphTextureCaches(nint self);

		[DllImport("__Internal", CallingConvention = CallingConvention.Cdecl, EntryPoint = "SWFFile_HitTest")]
		[return: MarshalAs(UnmanagedType.U1)]
		[MethodImpl(MethodImplOptions.NoInlining)]
		private static extern bool SWFFile_HitTest(nint self, nint data);

		[DllImport("__Internal", CallingConvention = CallingConvention.Cdecl, EntryPoint = "SWFFile_GetBound")]
		[MethodImpl(MethodImplOptions.NoInlining)]
		private static extern void SWFFile_GetBound(nint self, int id, nint bound);

		/// <summary>
		/// Explicit implementation, so the handle is reachable only through an INativeReference
		/// reference.
		/// </summary>
		[TemplateIgnore(true)]
		nint INativeReference.Self
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			get { return self; }
		}

		/// <summary>
		/// Protected, so only derived classes can add handlers alongside the constructor's
		/// SWFFile_Disposing.
		/// </summary>
		protected event Action Disposing
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			add
			{
				disposingHandler += value;
			}
			[MethodImpl(MethodImplOptions.NoInlining)]
			remove
			{
				disposingHandler -= value;
			}
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		private void SWFFile_Disposing()
		{
			Unload();
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		protected void InitSelf(IntPtr _self, bool autoDestroy = true)
		{
			self = _self;
			this.autoDestroy = autoDestroy;
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		private void CloseHandle()
		{
			// A zero handle skips both the destruct call and the disposed flag.
			if (self != 0)
			{
				disposed = true;
				SWFFile_Destruct(self);
				self = 0;
			}
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		void IDisposable.Dispose()
		{
			Dispose();
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public void Dispose()
		{
			// Disposes only once and only for owned handles; SuppressFinalize follows because
			// cleanup has already run.
			if (!disposed && autoDestroy)
			{
				Dispose2(true);
				GC.SuppressFinalize(this);
			}
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		protected virtual void Dispose2(bool disposing)
		{
			// Handlers run before the handle is closed, and clearing the list keeps them from
			// running twice.
			disposingHandler?.Invoke();
			disposingHandler = null;
			CloseHandle();
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		protected virtual void ConstructNative()
		{
			InitSelf(SWFFile_Construct());
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public SWFFile(string file)
		{
			// The handle must exist before load, which passes it to the native loader.
			ConstructNative();
			Disposing += SWFFile_Disposing;
			filename = file;
			// The static constructor has already set defaultFrameTime, so this assigns 1/30 s
			// until load reports a rate.
			frameTime = defaultFrameTime;
			load(file);
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		private void GetSWFDataFromNative()
		{
			// The file's own frame rate sets its frame time; a file that gives none keeps the
			// default.
			int fps = SWFFile_GetFPS(self);
			FrameTime = fps > 0 ? TimeSpan.FromSeconds(1.0 / fps) : DefaultFrameTime;

			definitions = new Dictionary<int, CharacterDefinition>();
			symbolMapping = new Dictionary<int, string>();

			// Exported symbols: the character ids first, then each one's name.
			int count = SWFFile_getSymbolCount(self);
			// With no exported symbols, both dictionaries stay empty rather than null.
			if (count <= 0)
				return;
			var ids = new int[count];
			// Pinning keeps the GC from moving the array while the native side writes count ids
			// into it.
			unsafe
			{
				fixed (int* p = ids)
					getSymbols((nint)p);
			}
			// One 256-character buffer is reused for every name; Clear empties it but keeps its
			// capacity.
			var name = new StringBuilder(256);
			foreach (var id in ids)
			{
				name.Clear();
				getSymbol(id, name, name.Capacity);
				// The indexer overwrites rather than throws, so a repeated id keeps the last name
				// read.
				symbolMapping[id] = name.ToString();
			}
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public void Render(IntPtr renderHandler, RenderShapeData data)
		{
		}

		/// <summary>
		/// Takes back a movie clip definition a sprite no longer uses. The file's own definitions
		/// stay for the next sprite; any other is released.
		/// </summary>
		public void ReleaseMovieClip(MovieClipDefinition definition)
		{
			// ContainsValue scans every entry; if no load has set definitions, the definition is
			// always disposed.
			if (definitions == null || !definitions.ContainsValue(definition))
				definition.Dispose();
		}

		/// <summary>
		/// A movie given as bytes. The native loader reads files by name, so the bytes are written
		/// to a temporary file first and loaded from there.
		/// </summary>
		public static SWFFile FromRawData(System.IO.Stream data, IntPtr context)
		{
			// GetTempFileName creates an empty file with a unique name, which the copy then fills.
			string path = System.IO.Path.GetTempFileName();
			using (var file = System.IO.File.Create(path))
			{
				// Copies from the stream's current position to its end; the using block closes the
				// file before the native loader opens it by name.
				data.CopyTo(file);
			}
			return new SWFFile(path);
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public void load(string fname)
		{
			// The name is copied into unmanaged ANSI memory, and finally frees it even if the
			// native load throws.
			nint name = Marshal.StringToHGlobalAnsi(fname);
			try
			{
				SWFFile_load(self, name);
			}
			finally
			{
				Marshal.FreeHGlobal(name);
			}
			// Runs after the native load so the frame rate and symbols come from the newly loaded
			// file.
			GetSWFDataFromNative();
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public void Unload()
		{
			// Leaves the handle valid and the managed dictionaries untouched; Dispose also reaches
			// this through SWFFile_Disposing.
			SWFFile_Unload(self);
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public void getCharacterIds(nint ids)
		{
			SWFFile_getCharacterIds(self, ids);
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public void getCharacterTypes(nint types)
		{
			SWFFile_getCharacterTypes(self, types);
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public void getFrameLabel(int id, int frame, nint label)
		{
			SWFFile_getFrameLabel(self, id, frame, label);
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public void getSymbols(nint s)
		{
			SWFFile_getSymbols(self, s);
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public void getSymbol(int id, [MarshalAs(UnmanagedType.LPStr)] StringBuilder symb, int length)
		{
			SWFFile_getSymbol(self, id, symb, length);
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public void BeginRender(AxisBox2 viewport)
		{
			unsafe
			{
				SWFFile_BeginRender(self, (nint)(&viewport));
			}
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public void EndRender()
		{
			SWFFile_EndRender(self);
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public void BeginPreRender()
		{
			SWFFile_BeginPreRender(self);
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public void EndPreRender()
		{
			SWFFile_EndPreRender(self);
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public void ResetGlyphTextureCaches()
		{
			SWFFile_ResetGlyphTextureCaches(self);
		}

		[DllImport("__Internal", CallingConvention = CallingConvention.Cdecl, EntryPoint = "SWFFile_RenderShape")]
		[MethodImpl(MethodImplOptions.NoInlining)]
		private static extern void SWFFile_RenderShape(nint self, IntPtr renderHandler, ref RenderShapeData data);

		[MethodImpl(MethodImplOptions.NoInlining)]
		public void RenderShape(IntPtr renderHandler, RenderShapeData data)
		{
			SWFFile_RenderShape(self, renderHandler, ref data);
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public void GetBound(int id, IntPtr bound)
		{
			SWFFile_GetBound(self, id, bound);
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		static SWFFile()
		{
			// 30 frames a second until a file gives its own rate.
			DefaultFrameTime = TimeSpan.FromSeconds(1.0 / 30);
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		private void OnCallback(object x)
		{
		}
	}
}
