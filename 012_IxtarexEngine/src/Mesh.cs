using System;
using System.Collections.Generic;
using System.IO;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;
using System.Threading.Tasks;

namespace Ixtarex.Engine
{
	/// <summary>
	/// A mesh of the native renderer, loaded from its model files (.bdae) by the native core.
	/// </summary>
	public class Mesh : IDisposable, INativeReference
	{
		private IntPtr self;

		[DllImport("__Internal", CallingConvention = CallingConvention.Cdecl)][MethodImpl(MethodImplOptions.NoInlining)]
		private static extern IntPtr Mesh_Construct();
		[DllImport("__Internal", CallingConvention = CallingConvention.Cdecl)][MethodImpl(MethodImplOptions.NoInlining)]
		private static extern void Mesh_Destruct(IntPtr self);
		[DllImport("__Internal", CallingConvention = CallingConvention.Cdecl)][MethodImpl(MethodImplOptions.NoInlining)]
		private static extern void Mesh_Load_private(IntPtr self, [MarshalAs(UnmanagedType.LPUTF8Str)] string fileName);

		public Mesh()
		{
			self = Mesh_Construct();
		}

		IntPtr INativeReference.Self { get { return self; } }

		/// <summary>
		/// A load under way: RunHandler ends when every file is loaded, or faults with the load.
		/// </summary>
		public class LoadHandler
		{
			public Task RunHandler { get; internal set; }
		}

		/// <summary>
		/// Loads the model files, named relative to the folder, one after the other on a worker.
		/// </summary>
		public LoadHandler LoadAsync(string folder, List<string> files)
		{
			return new LoadHandler
			{
				RunHandler = Task.Run(() =>
				{
					foreach (var file in files)
						Mesh_Load_private(self, folder == null ? file : Path.Combine(folder, file));
				})
			};
		}

		public void Dispose()
		{
			if (self != IntPtr.Zero)
			{
				Mesh_Destruct(self);
				self = IntPtr.Zero;
			}
		}
	}
}
