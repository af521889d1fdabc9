/*
 * Wraps a native box collider: the constructor creates the native object and keeps its pointer,
 * and size and offset calls go to exported functions that take that pointer. Vector2 values cross
 * the boundary through a pinned box whose address is passed, so the native side reads from or
 * writes into managed memory. Disposal runs the Disposing handlers, destroys the native object if
 * this instance owns it, and clears the pointer, all at most once.
 */
using System;
using System.Runtime.InteropServices;
using System.Runtime.CompilerServices;
using Ixtarex.Engine;
using Ixtarex.Util;
using PhysicsBox2D;
using Ixtarex.Templates;

namespace Ixtarex.Engine
{
	[Component("Physics/BoxCollider2D", false)]
	public class BoxCollider2D : Collider2D, IDisposable, INativeReference
	{
		[TemplateIgnore(true)]
		private IntPtr self;
		protected event Action Disposing;
		private bool autoDestroy;
		private bool disposed;
		[DllImport("__Internal", CallingConvention = CallingConvention.Cdecl)]
		[MethodImpl(MethodImplOptions.NoInlining)]
		private static extern void BoxCollider2D_Destruct(IntPtr self);
		[DllImport("__Internal", CallingConvention = CallingConvention.Cdecl)]
		[MethodImpl(MethodImplOptions.NoInlining)]
		private static extern IntPtr BoxCollider2D_Construct();
		[DllImport("__Internal", CallingConvention = CallingConvention.Cdecl)]
		[MethodImpl(MethodImplOptions.NoInlining)]
		private static extern void BoxCollider2D_GetSize_private(IntPtr self, IntPtr ret);
		[DllImport("__Internal", CallingConvention = CallingConvention.Cdecl)]
		[MethodImpl(MethodImplOptions.NoInlining)]
		private static extern void BoxCollider2D_SetSize_private(IntPtr self, IntPtr newSize);
		[DllImport("__Internal", CallingConvention = CallingConvention.Cdecl)]
		[MethodImpl(MethodImplOptions.NoInlining)]
		private static extern void BoxCollider2D_GetOffset_private(IntPtr self, IntPtr ret);
		[DllImport("__Internal", CallingConvention = CallingConvention.Cdecl)]
		[MethodImpl(MethodImplOptions.NoInlining)]
		private static extern void BoxCollider2D_SetOffset_private(IntPtr self, IntPtr value);

		[MethodImpl(MethodImplOptions.NoInlining)]
		public BoxCollider2D()
		{
			// Runs in the constructor, so the native object exists before any property of this
			// instance is used.
			ConstructNative();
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

		[MethodImpl(MethodImplOptions.NoInlining)]
		protected void InitSelf(IntPtr _self, bool autoDestroy = true)
		{
			self = _self;
			this.autoDestroy = autoDestroy;
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		private void CloseHandle()
		{
			// Clearing the pointer even when it is not owned makes a second call a no-op; with
			// autoDestroy false the native object is left alone.
			if (self != IntPtr.Zero)
			{
				if (autoDestroy)
				{
					BoxCollider2D_Destruct(self);
				}
				self = IntPtr.Zero;
			}
		}

		[MethodImpl (MethodImplOptions.NoInlining)]
		void IDisposable.Dispose()
		{
			if (!disposed)
			{
				if (Disposing != null)
				{
					// Handlers run before CloseHandle, so they can still use the native pointer.
					Disposing();
				}
				CloseHandle();
				disposed = true;
			}
		}

		[MethodImpl (MethodImplOptions.NoInlining)]
		public void Dispose()
		{
			if ((this as IDisposable) != null)
			{
				(this as IDisposable).Dispose();
			}
		}

		[MethodImpl (MethodImplOptions.NoInlining)]
		protected virtual void Dispose2(bool disposing)
		{
		}

		[MethodImpl (MethodImplOptions.NoInlining)]
		protected virtual void ConstructNative()
		{
			// InitSelf's default autoDestroy of true makes this instance the owner, so disposal
			// destroys the native box.
			InitSelf(BoxCollider2D_Construct());
		}

		public Vector2 Size
		{
			[MethodImpl (MethodImplOptions.NoInlining)]
			get { return GetSize_private(); }
			[MethodImpl (MethodImplOptions.NoInlining)]
			set { SetSize_private(value); }
		}

		/// <summary>
		/// The native getter writes the size into the pinned box, which is read back after the call.
		/// </summary>
		[MethodImpl (MethodImplOptions.NoInlining)]
		protected Vector2 GetSize_private()
		{
			using (TempAllocator @__ret_tempalloc = new TempAllocator(new Vector2()))
			{
				BoxCollider2D_GetSize_private((this as INativeReference).Self, @__ret_tempalloc.handle.AddrOfPinnedObject());
				return (Vector2)@__ret_tempalloc.handle.Target;
			}
		}

		[MethodImpl (MethodImplOptions.NoInlining)]
		protected void SetSize_private(Vector2 newSize)
		{
			// A boxed copy of newSize is pinned for this call only; the using block disposes the
			// allocator once the native setter returns.
			using (TempAllocator @__newSize_tempalloc = new TempAllocator(newSize))
				BoxCollider2D_SetSize_private((this as INativeReference).Self, @__newSize_tempalloc.handle.AddrOfPinnedObject());
		}

		public Vector2 Offset
		{
			[MethodImpl (MethodImplOptions.NoInlining)]
			set
			{
				SetOffset_private(value);
			}
		}

		[MethodImpl (MethodImplOptions.NoInlining)]
		protected void SetOffset_private(Vector2 value)
		{
			using (TempAllocator @__value_tempalloc = new TempAllocator(value))
				BoxCollider2D_SetOffset_private((this as INativeReference).Self, @__value_tempalloc.handle.AddrOfPinnedObject());
		}
	}
}
