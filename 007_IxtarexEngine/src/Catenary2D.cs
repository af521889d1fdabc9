/*
 * Rope collider backed by a native object made in the constructor. Only the first and last entries
 * of Points reach native code, as the two anchors. OnStart sends them, has the native side create
 * the rope's bodies, and records the slice count. Each OnUpdate compares the native slice count
 * with that record and raises InvokeShapeChanged once per change, so cuts made through
 * SliceAtNearest reach listeners. Activation changes from OnStatusChanged switch Simulated, and
 * the remaining setters forward straight to native code with no managed copy kept.
 */
using System;
using System.Collections.Generic;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;
using System.Runtime.InteropServices.ComTypes;
using Ixtarex.Engine;
using Ixtarex.Templates;
using Ixtarex.Util;
using PhysicsBox2D;

namespace Ixtarex.Engine
{
	[Component("Physics/Catenary2D")]
	public class Catenary2D : Collider2D, IPointsHolder, IShape, IDisposable, INativeReference
	{
		[DllImport("__Internal", CallingConvention = CallingConvention.Cdecl)]
		[MethodImpl(MethodImplOptions.NoInlining)]
		static extern void			Catenary2D_Destruct(IntPtr self);
		[DllImport("__Internal", CallingConvention = CallingConvention.Cdecl)]
		[MethodImpl(MethodImplOptions.NoInlining)]
		static extern IntPtr		Catenary2D_Construct();
		[DllImport("__Internal", CallingConvention = CallingConvention.Cdecl)]
		[MethodImpl(MethodImplOptions.NoInlining)]
		[return: MarshalAs(UnmanagedType.U1)]
		static extern bool 			Catenary2D_GetSimulated(IntPtr self);
		[DllImport("__Internal", CallingConvention = CallingConvention.Cdecl)]
		[MethodImpl(MethodImplOptions.NoInlining)]
		static extern void 			Catenary2D_SetSimulated(
			[In] IntPtr self,
			[In][MarshalAs(UnmanagedType.U1)] bool value
		);
		[DllImport("__Internal", CallingConvention = CallingConvention.Cdecl)]
		[MethodImpl(MethodImplOptions.NoInlining)]
		[return: MarshalAs(UnmanagedType.U1)]
		static extern bool 			Catenary2D_GetCollideConnected(IntPtr self);
		[DllImport("__Internal", CallingConvention = CallingConvention.Cdecl)]
		[MethodImpl(MethodImplOptions.NoInlining)]
		static extern void 			Catenary2D_SetCollideConnected(
			[In] IntPtr self,
			[In][MarshalAs(UnmanagedType.U1)] bool collide
		);
		[DllImport("__Internal", CallingConvention = CallingConvention.Cdecl)]
		[MethodImpl(MethodImplOptions.NoInlining)]
		static extern float			Catenary2D_GetLinearDamping(IntPtr self);
		[DllImport("__Internal", CallingConvention = CallingConvention.Cdecl)]
		[MethodImpl(MethodImplOptions.NoInlining)]
		static extern void 			Catenary2D_SetLinearDamping(
			[In] IntPtr self, 
			[In] float value
		);
		[DllImport("__Internal", CallingConvention = CallingConvention.Cdecl)]
		[MethodImpl(MethodImplOptions.NoInlining)]
		static extern float			Catenary2D_GetAngularDamping(IntPtr self);
		[DllImport("__Internal", CallingConvention = CallingConvention.Cdecl)]
		[MethodImpl(MethodImplOptions.NoInlining)]
		static extern void 			Catenary2D_SetAngularDamping(
			[In] IntPtr self, 
			[In] float value
		);
		[DllImport("__Internal", CallingConvention = CallingConvention.Cdecl)]
		[MethodImpl(MethodImplOptions.NoInlining)]
		static extern void			Catenary2D_GetShapeSize_private(
			[In] IntPtr self,
			[In][Out] IntPtr ret
		);
		[DllImport("__Internal", CallingConvention = CallingConvention.Cdecl)]
		[MethodImpl(MethodImplOptions.NoInlining)]
		static extern void			Catenary2D_SetShapeSize_private(
			[In] IntPtr self,
			[In] IntPtr newSize
		);
		[DllImport("__Internal", CallingConvention = CallingConvention.Cdecl)]
		[MethodImpl(MethodImplOptions.NoInlining)]
		static extern float			Catenary2D_GetLength_private(IntPtr self);
		[DllImport("__Internal", CallingConvention = CallingConvention.Cdecl)]
		[MethodImpl(MethodImplOptions.NoInlining)]
		static extern void 			Catenary2D_SetLength_private(
			[In] IntPtr self,
			[In] float s
		);
		[DllImport("__Internal", CallingConvention = CallingConvention.Cdecl)]
		[MethodImpl(MethodImplOptions.NoInlining)]
		static extern float			Catenary2D_GetShapeOverlapPercentage_private(IntPtr self);
		[DllImport("__Internal", CallingConvention = CallingConvention.Cdecl)]
		[MethodImpl(MethodImplOptions.NoInlining)]
		static extern void 			Catenary2D_SetShapeOverlapPercentage_private(
			[In] IntPtr self,
			[In] float s
		);
		[DllImport("__Internal", CallingConvention = CallingConvention.Cdecl)]
		[MethodImpl(MethodImplOptions.NoInlining)]
		static extern int			Catenary2D_GetSliceCount(IntPtr self);
		[DllImport("__Internal", CallingConvention = CallingConvention.Cdecl)]
		[MethodImpl(MethodImplOptions.NoInlining)]
		static extern int			Catenary2D_GetSliceEnd(
			IntPtr self,
			int sliceIdx
		);
		[DllImport("__Internal", CallingConvention = CallingConvention.Cdecl)]
		[MethodImpl(MethodImplOptions.NoInlining)]
		static extern void 			Catenary2D_SetAnchors_private(
			[In] IntPtr self,
			[In] IntPtr anchorA,
			[In] IntPtr anchorB
		);
		[DllImport("__Internal", CallingConvention = CallingConvention.Cdecl)]
		[MethodImpl(MethodImplOptions.NoInlining)]
		static extern void 			Catenary2D_CreateBodies_private(IntPtr self);
		[DllImport("__Internal", CallingConvention = CallingConvention.Cdecl)]
		[MethodImpl(MethodImplOptions.NoInlining)]
		static extern void 			Catenary2D_SliceAtNearest(
			[In] IntPtr self,
			[In] IntPtr position
		);
		[DllImport("__Internal", CallingConvention = CallingConvention.Cdecl)]
		[MethodImpl(MethodImplOptions.NoInlining)]
		static extern void 			Catenary2D_AttachToNearest(
			[In] IntPtr self,
			[In] IntPtr position,
			[In] IntPtr body
		);

		/// <summary>
		/// The rope hangs between the first and the last point.
		/// </summary>
		public List<Vector2> Points { [MethodImpl(MethodImplOptions.NoInlining)] set { points = value; CallSetPoints(); } }
		/// <summary>
		/// Length, ShapeSize and ShapeOverlapPercentage are write-only and go straight to native
		/// code; nothing here stores them, so OnStart does not resend them.
		/// </summary>
		public float Length { [MethodImpl(MethodImplOptions.NoInlining)] set { SetLength_private(value); } }
		public Vector2 ShapeSize { [MethodImpl(MethodImplOptions.NoInlining)] set { SetShapeSize_private(value); } }
		/// <summary>
		/// The attribute declares 0 to 100 as the range; the setter itself passes any value through
		/// unchanged.
		/// </summary>
		[Range(0d, 100d)]
		public float ShapeOverlapPercentage { [MethodImpl(MethodImplOptions.NoInlining)] set { SetShapeOverlapPercentage_private(value); } }

		/// <summary>
		/// The local transform a holder saved for the rope, to put it back to.
		/// </summary>
		public Vector3 SavedLocalPosition { get; set; }
		public Quaternion SavedLocalRotation { get; set; }
		public Vector3 SavedLocalScale { get; set; }

		[TemplateIgnore(true)] private IntPtr self;

		// Delegates
		private Action disposingHandler;

		// Variables
		private bool autoDestroy;
		private bool disposed;
		/// <summary>
		/// Kept so that OnStart can resend the anchors when they were set earlier through Points.
		/// </summary>
		private List<Vector2> points;
		/// <summary>
		/// The number of slices the rope had at the last update, so that a cut is told once.
		/// </summary>
		private int sliceCount;

		[MethodImpl(MethodImplOptions.NoInlining)]
		public Catenary2D()
		{
			// The base constructor runs the virtual ConstructNative, so an override runs before a
			// derived class's own constructor body and must not rely on fields that body sets.
			ConstructNative();
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		protected override void OnCreate()
		{
			base.OnCreate();
			// Subscribed after the base setup and removed in OnDestroy before the base teardown,
			// so the two mirror each other.
			OnStatusChanged += Catenary2D_OnStatusChanged;
		}
		[MethodImpl(MethodImplOptions.NoInlining)]
		protected override void OnDestroy()
		{
			OnStatusChanged -= Catenary2D_OnStatusChanged;
			base.OnDestroy();
		}
		/// <summary>
		/// The rope's bodies are made when it starts, between the anchors its points give.
		/// </summary>
		[MethodImpl(MethodImplOptions.NoInlining)]
		public override void OnStart()
		{
			// Anchors are sent before the bodies are created, because CreateBodies_private passes
			// only the native pointer and the bodies come from whatever state the native object
			// already holds.
			CallSetPoints();
			CreateBodies_private();
			// Records the starting count so the first OnUpdate raises nothing for the rope as
			// built.
			sliceCount = Catenary2D_GetSliceCount(self);
		}
		/// <summary>
		/// A rope that was cut since the last update has a new shape: its listeners hear of it once.
		/// </summary>
		[MethodImpl(MethodImplOptions.NoInlining)]
		public override void OnUpdate()
		{
			int count = Catenary2D_GetSliceCount(self);
			// Any difference counts, up or down. Example: the record is 1 and a cut makes the
			// native count 2, so this update raises InvokeShapeChanged and stores 2; the next
			// update sees 2 equal to 2 and raises nothing.
			if (count != sliceCount)
			{
				sliceCount = count;
				InvokeShapeChanged();
			}
		}
		[MethodImpl(MethodImplOptions.NoInlining)]
		void Catenary2D_OnStatusChanged(object sender, StatusChangedArgs e)
		{
			// Simulated follows IsActive: false on deactivation, true on reactivation.
			if (e.ActiveChanged)
			{
				Simulated = e.IsActive;
			}
		}

		/// <summary>
		/// Fewer than two points give no anchors, and nothing reaches native code.
		/// </summary>
		[MethodImpl(MethodImplOptions.NoInlining)]
		private void CallSetPoints()
		{
			// Null or a single point gives no pair of anchors. With three points, points[0] and
			// points[2] are sent and points[1] is not used.
			if (points == null || points.Count < 2)
			{
				return;
			}
			SetAnchors_private(points[0], points[points.Count - 1]);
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
			// The pointer check plus the reset below make a repeated close do nothing; with
			// autoDestroy false, the native object is left alive and only forgotten.
			if (self != IntPtr.Zero)
			{
				if (autoDestroy)
				{
					Catenary2D_Destruct(self);
				}
				self = IntPtr.Zero;
			}
		}
		[MethodImpl(MethodImplOptions.NoInlining)]
		void IDisposable.Dispose()
		{
			// Runs once: disposing listeners go first, while the native object still exists, and
			// then the handle is closed.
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
		/// <summary>
		/// Public Dispose routes through the explicit implementation, so both entry points share
		/// the disposed flag.
		/// </summary>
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
			// autoDestroy defaults to true, so disposal destroys the object made here.
			InitSelf(Catenary2D_Construct());
		}
		[MethodImpl(MethodImplOptions.NoInlining)]
		protected void SetShapeSize_private(Vector2 newSize)
		{
			// Pins a copy of the size for the native call; the allocator is disposed right after
			// the call returns.
			using (TempAllocator @__newSize_tempalloc = new TempAllocator(newSize))
				Catenary2D_SetShapeSize_private(self, @__newSize_tempalloc.handle.AddrOfPinnedObject());
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		protected void SetLength_private(float s)
		{
			Catenary2D_SetLength_private(self, s);
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		protected void SetShapeOverlapPercentage_private(float s)
		{
			Catenary2D_SetShapeOverlapPercentage_private(self, s);
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		protected void SetAnchors_private(Vector2 anchorA, Vector2 anchorB)
		{
			// Both temporaries stay alive across the single native call and are disposed in
			// reverse order afterwards.
			using (TempAllocator @__anchorA_tempalloc = new TempAllocator(anchorA))
			using (TempAllocator @__anchorB_tempalloc = new TempAllocator(anchorB))
				Catenary2D_SetAnchors_private(self, @__anchorA_tempalloc.handle.AddrOfPinnedObject(), @__anchorB_tempalloc.handle.AddrOfPinnedObject());
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		protected void CreateBodies_private()
		{
			Catenary2D_CreateBodies_private(self);
		}

		/// <summary>
		/// Cuts the rope at the link nearest to position.
		/// </summary>
		[MethodImpl(MethodImplOptions.NoInlining)]
		public void SliceAtNearest(Vector2 position)
		{
			// A change in the native slice count is not reported here; the next OnUpdate notices
			// it and raises InvokeShapeChanged.
			using (TempAllocator @__position_tempalloc = new TempAllocator(position))
				Catenary2D_SliceAtNearest(self, @__position_tempalloc.handle.AddrOfPinnedObject());
		}

		/// <summary>
		/// body is a raw native pointer passed through as given; the position is pinned for the
		/// call like the other vectors.
		/// </summary>
		[MethodImpl(MethodImplOptions.NoInlining)]
		public void AttachToNearest(Vector2 position, IntPtr body)
		{
			using (TempAllocator @__position_tempalloc = new TempAllocator(position))
				Catenary2D_AttachToNearest(self, @__position_tempalloc.handle.AddrOfPinnedObject(), body);
		}

		/// <summary>
		/// Catenary2D_OnStatusChanged also writes this on each activation change, so a value set
		/// here is replaced at the next one.
		/// </summary>
		public bool Simulated { [MethodImpl(MethodImplOptions.NoInlining)] set { Catenary2D_SetSimulated(self, value); } }

		public bool CollideConnected { [MethodImpl(MethodImplOptions.NoInlining)] set { Catenary2D_SetCollideConnected(self, value); } }

		/// <summary>
		/// LinearDamping and AngularDamping are passed straight through to native code.
		/// </summary>
		public float LinearDamping { [MethodImpl(MethodImplOptions.NoInlining)] set { Catenary2D_SetLinearDamping(self, value); } }

		public float AngularDamping { [MethodImpl(MethodImplOptions.NoInlining)] set { Catenary2D_SetAngularDamping(self, value); } }
	}
}
