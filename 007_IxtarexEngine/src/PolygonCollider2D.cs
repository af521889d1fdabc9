/*
 * Polygon collider whose vertex list lives in a native object made in the constructor. Setting
 * Points stores the list, copies every point to native code together with the count, and then
 * raises InvokeShapeChanged. Disposal runs once: it calls the Disposing listeners and then
 * destroys the native object when autoDestroy is set.
 */
using System;
using System.Collections.Generic;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;
using System.Runtime.InteropServices.ComTypes;
using Ixtarex.Templates;
using PhysicsBox2D;

namespace Ixtarex.Engine
{
	[Component("Physics/PolygonCollider2D")]
	public class PolygonCollider2D : Collider2D, IPointsHolder, IDisposable, INativeReference
	{
		[DllImport("__Internal", CallingConvention = CallingConvention.Cdecl)]
		[MethodImpl(MethodImplOptions.NoInlining)]
		static extern void PolygonCollider2D_Destruct(IntPtr self);
		[DllImport("__Internal", CallingConvention = CallingConvention.Cdecl)]
		[MethodImpl(MethodImplOptions.NoInlining)]
		static extern IntPtr PolygonCollider2D_Construct();
		[DllImport("__Internal", CallingConvention = CallingConvention.Cdecl)]
		[MethodImpl(MethodImplOptions.NoInlining)]
		static extern void PolygonCollider2D_SetPoints_private(
			[In] IntPtr self,
			[In] IntPtr points,
			[In] int pointCount
		);
		
		/// <summary>
		/// InvokeShapeChanged is raised even when the list is null and nothing was sent.
		/// </summary>
		public List<Vector2> Points { [MethodImpl(MethodImplOptions.NoInlining)] set { points = value; CallSetPoints(); InvokeShapeChanged(); } }

		private List<Vector2> points;

		[TemplateIgnore(true)] private IntPtr self;

		// Delegates
		private Action disposingHandler;

		// Variables
		private bool autoDestroy;
		private bool disposed;
		[MethodImpl(MethodImplOptions.NoInlining)]
		private void CallSetPoints()
		{
			// Null sends nothing; an empty list still reaches native code with a count of 0.
			if (points == null)
			{
				return;
			}
			// Every point goes across, unlike Catenary2D, which sends only the ends; the count
			// passed is the list's own Count.
			SetPoints_private(points.ToTempVector2dArray(), points.Count);
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public PolygonCollider2D()
		{
			// The native object exists from construction on, so Points can be set at any time
			// afterwards.
			ConstructNative();
		}

		[TemplateIgnore(true)]
		IntPtr INativeReference.Self { [MethodImpl(MethodImplOptions.NoInlining)] get { return self; } }

		protected event Action Disposing
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			add { disposingHandler += value; }
			[MethodImpl(MethodImplOptions.NoInlining)]
			remove { disposingHandler -= value; }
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
			// The guard and the reset make a repeated close do nothing.
			if (self != IntPtr.Zero)
			{
				if (autoDestroy)
				{
					PolygonCollider2D_Destruct(self);
				}
				self = IntPtr.Zero;
			}
		}
		[MethodImpl(MethodImplOptions.NoInlining)]
		void IDisposable.Dispose()
		{
			// Listeners run before the handle closes, and the flag limits this to one run.
			if (!disposed)
			{
				if (disposingHandler != null)
				{
					disposingHandler();
				}
				CloseHandle();
				disposed = true;
			}
		}
		[MethodImpl(MethodImplOptions.NoInlining)]
		public void Dispose()
		{
			(this as IDisposable).Dispose();
		}
		[MethodImpl(MethodImplOptions.NoInlining)]
		protected virtual void Dispose2(bool disposing) { }
		[MethodImpl(MethodImplOptions.NoInlining)]
		protected virtual void ConstructNative()
		{
			// Constructed with autoDestroy true, so Dispose destroys it.
			InitSelf(PolygonCollider2D_Construct());
		}
		[MethodImpl(MethodImplOptions.NoInlining)]
		protected void SetPoints_private(IntPtr points, int pointCount)
		{
			PolygonCollider2D_SetPoints_private((this as INativeReference).Self, points, pointCount);
		}
	}
}
