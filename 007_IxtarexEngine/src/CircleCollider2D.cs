/*
 * Wraps a native circle collider in the same way as the box collider: construction creates the
 * native object, and radius and offset go through exported functions that take the stored pointer.
 * Disposal destroys the native object once. The radius travels as a plain float by value, while
 * the offset Vector2 is pinned and passed by address.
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
	[Component("Physics/CircleCollider2D", false)]
	public class CircleCollider2D : Collider2D, IDisposable, INativeReference
	{
		[TemplateIgnore(true)]
		private IntPtr self;
		protected event Action Disposing;
		private bool autoDestroy;
		private bool disposed;
		[DllImport("__Internal", CallingConvention = CallingConvention.Cdecl)]
		[MethodImpl(MethodImplOptions.NoInlining)]
		private static extern void CircleCollider2D_Destruct(IntPtr self);
		[DllImport("__Internal", CallingConvention = CallingConvention.Cdecl)]
		[MethodImpl(MethodImplOptions.NoInlining)]
		private static extern IntPtr CircleCollider2D_Construct();
		[DllImport("__Internal", CallingConvention = CallingConvention.Cdecl)]
		[MethodImpl(MethodImplOptions.NoInlining)]
		private static extern float CircleCollider2D_GetRadius_private(IntPtr self);
		[DllImport("__Internal", CallingConvention = CallingConvention.Cdecl)]
		[MethodImpl(MethodImplOptions.NoInlining)]
		private static extern void CircleCollider2D_SetRadius_private(IntPtr self, float value);
		[DllImport("__Internal", CallingConvention = CallingConvention.Cdecl)]
		[MethodImpl(MethodImplOptions.NoInlining)]
		private static extern void CircleCollider2D_GetOffset_private(IntPtr self, IntPtr ret);
		[DllImport("__Internal", CallingConvention = CallingConvention.Cdecl)]
		[MethodImpl(MethodImplOptions.NoInlining)]
		private static extern void CircleCollider2D_SetOffset_private(IntPtr self, IntPtr value);

		[MethodImpl(MethodImplOptions.NoInlining)]
		public CircleCollider2D()
		{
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
			// The zero check makes repeated calls harmless; only an owned object is destroyed, but
			// the pointer is cleared either way.
			if (self != IntPtr.Zero)
			{
				if (autoDestroy)
				{
					CircleCollider2D_Destruct(self);
				}
				self = IntPtr.Zero;
			}
		}

		[MethodImpl (MethodImplOptions.NoInlining)]
		void IDisposable.Dispose()
		{
			// The disposed flag limits the Disposing handlers and the destruction to a single run,
			// even when Dispose is reached again, for example through Collider2D.OnDestroy.
			if (!disposed)
			{
				if (Disposing != null)
				{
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
			// Passing only the pointer uses autoDestroy true, so disposal destroys this native
			// circle.
			InitSelf(CircleCollider2D_Construct());
		}

		public float Radius
		{
			[MethodImpl (MethodImplOptions.NoInlining)]
			get
			{
				// The float comes back as the return value, so no pinned buffer is needed, unlike
				// the Vector2 values.
				return CircleCollider2D_GetRadius_private((this as INativeReference).Self);
			}
			[MethodImpl (MethodImplOptions.NoInlining)]
			set
			{
				SetRadius_private(value);
			}
		}

		[MethodImpl (MethodImplOptions.NoInlining)]
		protected void SetRadius_private(float value)
		{
			CircleCollider2D_SetRadius_private((this as INativeReference).Self, value);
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
			// The offset is boxed and pinned for this call only; the native side reads it through
			// the address.
			using (TempAllocator @__value_tempalloc = new TempAllocator(value))
				CircleCollider2D_SetOffset_private((this as INativeReference).Self, @__value_tempalloc.handle.AddrOfPinnedObject());
		}
	}
}
