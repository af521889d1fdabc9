/*
 * Wraps a native material pointer with the same disposal pattern as the other native wrappers.
 * InitSelf stores the pointer in self and handle, and CloseHandle clears both after running
 * Disposing handlers and the native destructor. Dispose only acts when the object owns the native
 * material and has not yet been destroyed. Native entry points are declared for the material's
 * name, default flag, alpha flag and base colour. The constructor is internal, so only code in
 * this assembly can create instances.
 */
using System;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;
using Ixtarex.Templates;

namespace Ixtarex.Engine
{
	public class ColladaMaterial : INativeReference, IDisposable
	{
		protected event Action Disposing;

		[TemplateIgnore(true)]
		private IntPtr self;

		private bool autoDestroy;

		/// <summary>
		/// Set by CloseHandle and never cleared, so Dispose runs the close path at most once.
		/// </summary>
		private bool disposed;

		/// <summary>
		/// Kept equal to self and exposed through Handle; it becomes zero after destruction.
		/// </summary>
		private IntPtr handle;

		private string sourceName;

		public string Name
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			get
			{
				return null;
			}
		}

		public bool IsDefault
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			get
			{
				return false;
			}
		}

		public bool Alpha
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			get
			{
				return false;
			}
		}

		public string BaseColor
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			get
			{
				return null;
			}
		}

		public IntPtr Handle
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			get
			{
				return handle;
			}
		}

		public string SourceName
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			get
			{
				return sourceName;
			}
		}

		[TemplateIgnore(true)]
		IntPtr INativeReference.Self
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			get
			{
				return self;
			}
		}

		[DllImport("__Internal", CallingConvention = CallingConvention.Cdecl, EntryPoint = "ColladaMaterial_Destruct")]
		[MethodImpl(MethodImplOptions.NoInlining)]
		private static extern void ColladaMaterial_Destruct(IntPtr self);

		[DllImport("__Internal", CallingConvention = CallingConvention.Cdecl, EntryPoint = "ColladaMaterial_GetName_private")]
		[MethodImpl(MethodImplOptions.NoInlining)]
		private static extern IntPtr ColladaMaterial_GetName_private(IntPtr handle);

		/// <summary>
		/// U1 reads the native bool result as a single byte.
		/// </summary>
		[DllImport("__Internal", CallingConvention = CallingConvention.Cdecl, EntryPoint = "ColladaMaterial_IsDefault_private")]
		[MethodImpl(MethodImplOptions.NoInlining)]
		[return: MarshalAs(UnmanagedType.U1)]
		private static extern bool ColladaMaterial_IsDefault_private(IntPtr handle);

		[DllImport("__Internal", CallingConvention = CallingConvention.Cdecl, EntryPoint = "ColladaMaterial_GetAlpha_private")]
		[MethodImpl(MethodImplOptions.NoInlining)]
		[return: MarshalAs(UnmanagedType.U1)]
		private static extern bool ColladaMaterial_GetAlpha_private(IntPtr handle);

		[DllImport("__Internal", CallingConvention = CallingConvention.Cdecl, EntryPoint = "ColladaMaterial_GetBaseColor_private")]
		[MethodImpl(MethodImplOptions.NoInlining)]
		private static extern IntPtr ColladaMaterial_GetBaseColor_private(IntPtr handle);

		[MethodImpl(MethodImplOptions.NoInlining)]
		protected void InitSelf(IntPtr _self, bool autoDestroy = true)
		{
			self = _self;
			handle = _self;
			this.autoDestroy = autoDestroy;
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		private void CloseHandle()
		{
			// Zero check makes repeated closes do nothing; Disposing handlers run before the
			// native material is destroyed.
			if (self != IntPtr.Zero)
			{
				disposed = true;
				Disposing?.Invoke();
				ColladaMaterial_Destruct(self);
				self = IntPtr.Zero;
				handle = IntPtr.Zero;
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
			// With autoDestroy false the native material is left to its owner and nothing happens
			// here.
			if (!disposed && autoDestroy)
			{
				Dispose2(true);
				GC.SuppressFinalize(this);
			}
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		protected virtual void Dispose2(bool disposing)
		{
			CloseHandle();
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		internal ColladaMaterial(string sourceName, IntPtr handle)
		{
		}
	}
}
