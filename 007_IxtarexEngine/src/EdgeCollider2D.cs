/*
 * Wraps a native edge collider built from a managed point list and a closed-shape flag. Both
 * values are kept here, and setting either one resends the whole list, with its count and the
 * flag, through CallSetPoints. Construction and disposal follow the same owned-pointer pattern as
 * the other collider wrappers.
 */
using System;
using System.Collections.Generic;
using System.Runtime.InteropServices;
using System.Runtime.CompilerServices;
using Ixtarex.Engine;
using Ixtarex.Util;
using PhysicsBox2D;
using Ixtarex.Templates;

namespace Ixtarex.Engine
{
	[Component("Physics/EdgeCollider2D", false)]
	public class EdgeCollider2D : Collider2D, IPointsHolder, IDisposable, INativeReference
	{
		[TemplateIgnore(true)]
		private IntPtr self;
		protected event Action Disposing;
		private bool autoDestroy;
		private bool disposed;
		[DllImport("__Internal", CallingConvention = CallingConvention.Cdecl)]
		[MethodImpl(MethodImplOptions.NoInlining)]
		private static extern void EdgeCollider2D_Destruct(IntPtr self);
		[DllImport("__Internal", CallingConvention = CallingConvention.Cdecl)]
		[MethodImpl(MethodImplOptions.NoInlining)]
		private static extern IntPtr EdgeCollider2D_Construct();
		[DllImport("__Internal", CallingConvention = CallingConvention.Cdecl)]
		[MethodImpl(MethodImplOptions.NoInlining)]
		private static extern void EdgeCollider2D_SetPoints_private(IntPtr self, IntPtr points, int pointCount, [MarshalAs(UnmanagedType.U1)] bool isShapeClosed);

		/// <summary>
		/// Held by reference: later edits to the list reach native code only when Points or
		/// ClosedShape is set again.
		/// </summary>
		private List<Vector2> points;
		private bool isShapeClosed;

		[MethodImpl (MethodImplOptions.NoInlining)]
		public EdgeCollider2D()
		{
			ConstructNative();
		}

		public bool ClosedShape
		{
			[MethodImpl (MethodImplOptions.NoInlining)]
			set
			{
				// If the flag is set before Points, it is only stored and is sent with the first
				// non-null list.
				isShapeClosed = value;
				CallSetPoints();
			}
		}

		[MethodImpl (MethodImplOptions.NoInlining)]
		private void CallSetPoints()
		{
			// When there is no list yet, or Points was set to null, nothing is sent and the native
			// shape keeps what it had.
			if (points == null)
			{
				return;
			}
			// Example: four points with the flag true pass a count of 4 and true, alongside the
			// IntPtr from ToTempVector2dArray.
			SetPoints_private(points.ToTempVector2dArray(), points.Count, isShapeClosed);
		}

		[TemplateIgnore(true)]
		IntPtr INativeReference.Self
		{
			[MethodImpl (MethodImplOptions.NoInlining)]
			get
			{
				return self;
			}
		}

		[MethodImpl (MethodImplOptions.NoInlining)]
		protected void InitSelf(IntPtr _self, bool autoDestroy = true)
		{
			self = _self;
			this.autoDestroy = autoDestroy;
		}

		[MethodImpl (MethodImplOptions.NoInlining)]
		private void CloseHandle()
		{
			// Clearing the pointer even when it is not owned makes repeated calls harmless.
			if (self != IntPtr.Zero)
			{
				if (autoDestroy)
				{
					EdgeCollider2D_Destruct(self);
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
			// autoDestroy defaults to true, so disposal destroys this native edge object.
			InitSelf(EdgeCollider2D_Construct());
		}

		[MethodImpl (MethodImplOptions.NoInlining)]
		protected void SetPoints_private(IntPtr points, int pointCount, [MarshalAs(UnmanagedType.U1)] bool isShapeClosed)
		{
			EdgeCollider2D_SetPoints_private((this as INativeReference).Self, points, pointCount, isShapeClosed);
		}

		public List<Vector2> Points
		{
			[MethodImpl (MethodImplOptions.NoInlining)]
			set
			{
				points = value;
				CallSetPoints();
			}
		}
	}
}
