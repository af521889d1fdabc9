/*
 * Exposes native texture mipmap settings, mostly through static members that act on native state
 * without an instance. SkipMipmapLevelCount forwards a count to native code.
 * SetCustomMipmapSelector hands a managed callback to native code, which calls it with a texture
 * name and gets an int back. The instance part only holds the shared disposal pattern and, unlike
 * the other wrappers, keeps no separate handle field.
 */
using System;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;
using Ixtarex.Logs;
using Ixtarex.Templates;

namespace Ixtarex.Engine
{
	public class TexturePolicySelector : INativeReference, IDisposable
	{
		/// <summary>
		/// Marshalled to native code as a function pointer; the texture name arrives as a managed
		/// string on each call.
		/// </summary>
		public delegate int MipmapSelectionFn(string texName);

		protected event Action Disposing;

		[TemplateIgnore(true)]
		private IntPtr self;

		private bool autoDestroy;

		private bool disposed;

		/// <summary>
		/// Write-only; the value goes straight to native code with no range check on this side.
		/// </summary>
		public static int SkipMipmapLevelCount
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			set
			{
				TexturePolicySelector_SetSkipMipmapLevelCount(value);
			}
		}

		[DllImport("__Internal", CallingConvention = CallingConvention.Cdecl, EntryPoint = "TexturePolicySelector_Destruct")]
		[MethodImpl(MethodImplOptions.NoInlining)]
		private static extern void TexturePolicySelector_Destruct(IntPtr self);

		[DllImport("__Internal", CallingConvention = CallingConvention.Cdecl, EntryPoint = "TexturePolicySelector_GetSkipMipmapLevelCount")]
		[MethodImpl(MethodImplOptions.NoInlining)]
		private static extern int TexturePolicySelector_GetSkipMipmapLevelCount();

		[DllImport("__Internal", CallingConvention = CallingConvention.Cdecl, EntryPoint = "TexturePolicySelector_SetSkipMipmapLevelCount")]
		[MethodImpl(MethodImplOptions.NoInlining)]
		private static extern void TexturePolicySelector_SetSkipMipmapLevelCount(int count);

		[DllImport("__Internal", CallingConvention = CallingConvention.Cdecl, EntryPoint = "TexturePolicySelector_SetCustomMipmapSelector")]
		[MethodImpl(MethodImplOptions.NoInlining)]
		private static extern void TexturePolicySelector_SetCustomMipmapSelector(MipmapSelectionFn fn);

		[TemplateIgnore(true)]
		IntPtr INativeReference.Self
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			get
			{
				return self;
			}
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		protected void InitSelf(IntPtr _self, bool autoDestroy = true)
		{
			// Keeps only self; this wrapper exposes no Handle.
			self = _self;
			this.autoDestroy = autoDestroy;
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		private void CloseHandle()
		{
			// Zero check makes repeated closes do nothing; Disposing handlers run before the
			// native destructor.
			if (self != IntPtr.Zero)
			{
				disposed = true;
				Disposing?.Invoke();
				TexturePolicySelector_Destruct(self);
				self = IntPtr.Zero;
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
			// Acts only when the object owns its native counterpart and has not been disposed yet.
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
		public static void SetCustomMipmapSelector(MipmapSelectionFn fn)
		{
			// The marshaller does not keep fn alive after this call returns, so the caller must
			// hold a reference for as long as native code may invoke it.
			TexturePolicySelector_SetCustomMipmapSelector(fn);
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public TexturePolicySelector()
		{
		}
	}
}
