/*
 * Wraps a native target joint that pulls a 2D rigid body towards a target point. The constructor
 * creates the native object and keeps its pointer in self. The write-only properties forward the
 * anchor, DumpingRatio, frequency, maximum force and target to native calls, passing Vector2
 * values through pinned memory from TempAllocator. OnStart attaches the joint to the game object's
 * RigidBody2D. Dispose raises Disposing, destroys the native object if this wrapper owns it, and
 * then clears the pointer.
 */
using System;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;
using Ixtarex.Templates;
using PhysicsBox2D;

namespace Ixtarex.Engine
{
	[Component("Physics/TargetJoint2D", false)]
    public class TargetJoint2D : Joint2D, IDisposable, INativeReference
    {
		[TemplateIgnore(true)]
		private IntPtr self;
		
		private Action disposingHandler;
		protected event Action Disposing { [MethodImpl(MethodImplOptions.NoInlining)] add { disposingHandler += value; } [MethodImpl(MethodImplOptions.NoInlining)] remove { disposingHandler -= value; } }
		/// <summary>
		/// Decides whether CloseHandle destroys the native object. InitSelf sets it to true unless
		/// told otherwise.
		/// </summary>
		private bool autoDestroy;
		/// <summary>
		/// Makes Dispose2 run only once, so the native object is never destroyed twice.
		/// </summary>
		private bool disposed;
	
		[TemplateIgnore(true)]
		IntPtr INativeReference.Self {
			[MethodImpl(MethodImplOptions.NoInlining)]
			get { return self; }
		}
		/// <summary>
		/// Native entry points resolved from the running process ("__Internal") with the cdecl
		/// convention.
		/// </summary>
		[DllImport("__Internal", CallingConvention = CallingConvention.Cdecl)] [MethodImpl(MethodImplOptions.NoInlining)] private static extern void TargetJoint2D_Destruct(IntPtr self);
		[DllImport("__Internal", CallingConvention = CallingConvention.Cdecl)] [MethodImpl(MethodImplOptions.NoInlining)] private static extern IntPtr TargetJoint2D_Construct();
		[DllImport("__Internal", CallingConvention = CallingConvention.Cdecl)] [MethodImpl(MethodImplOptions.NoInlining)] private static extern void TargetJoint2D_GetAnchor(IntPtr self, IntPtr ret);
		[DllImport("__Internal", CallingConvention = CallingConvention.Cdecl)] [MethodImpl(MethodImplOptions.NoInlining)] private static extern void TargetJoint2D_SetAnchor(IntPtr self, IntPtr value);
		[DllImport("__Internal", CallingConvention = CallingConvention.Cdecl)] [MethodImpl(MethodImplOptions.NoInlining)] private static extern float TargetJoint2D_GetDumpingRatio(IntPtr self);
		[DllImport("__Internal", CallingConvention = CallingConvention.Cdecl)] [MethodImpl(MethodImplOptions.NoInlining)] private static extern void TargetJoint2D_SetDumpingRatio(IntPtr self, float value);
		[DllImport("__Internal", CallingConvention = CallingConvention.Cdecl)] [MethodImpl(MethodImplOptions.NoInlining)] private static extern float TargetJoint2D_GetFrequency(IntPtr self);
		[DllImport("__Internal", CallingConvention = CallingConvention.Cdecl)] [MethodImpl(MethodImplOptions.NoInlining)] private static extern void TargetJoint2D_SetFrequency(IntPtr self, float value);
		[DllImport("__Internal", CallingConvention = CallingConvention.Cdecl)] [MethodImpl(MethodImplOptions.NoInlining)] private static extern float TargetJoint2D_GetMaxForce(IntPtr self);
		[DllImport("__Internal", CallingConvention = CallingConvention.Cdecl)] [MethodImpl(MethodImplOptions.NoInlining)] private static extern void TargetJoint2D_SetMaxForce(IntPtr self, float value);
		[DllImport("__Internal", CallingConvention = CallingConvention.Cdecl)] [MethodImpl(MethodImplOptions.NoInlining)] private static extern void TargetJoint2D_GetTarget(IntPtr self, IntPtr ret);
		[DllImport("__Internal", CallingConvention = CallingConvention.Cdecl)] [MethodImpl(MethodImplOptions.NoInlining)] private static extern void TargetJoint2D_SetTarget(IntPtr self, IntPtr value);
		[DllImport("__Internal", CallingConvention = CallingConvention.Cdecl)] [MethodImpl(MethodImplOptions.NoInlining)] private static extern void TargetJoint2D_CreateJointOnBody(IntPtr self, IntPtr anchoredBody);
		
		[MethodImpl(MethodImplOptions.NoInlining)]
		public TargetJoint2D ()
		{
			// self is set before ConstructNative so that an override already sees a valid pointer.
			// The default autoDestroy of true makes this wrapper the owner of the native joint.
			InitSelf(TargetJoint2D_Construct());
			ConstructNative();
		}
		
		/// <summary>
		/// Pulls the body of this game object towards the target; a game object with no body has
		/// nothing to pull, and says so.
		/// </summary>
		[MethodImpl(MethodImplOptions.NoInlining)]
		public override void OnStart ()
		{
			// Covers a component with no game object as well as a game object with no body, and
			// both cases end in the error below.
			RigidBody2D anchoredBody = GameObject == null ? null : GameObject.GetComponent<RigidBody2D>();
			if (anchoredBody == null)
			{
				Logs.Log.Error(GetType().Name, "The joint has no RigidBody2D on its game object to pull");
				return;
			}
			// The body's native pointer is read through the explicit INativeReference interface
			// and handed to the native joint.
			CreateJointOnBody((anchoredBody as INativeReference).Self);
		}
		
		[MethodImpl(MethodImplOptions.NoInlining)]
		protected void InitSelf (IntPtr _self, bool autoDestroy = true)
		{
			self = _self;
			this.autoDestroy = autoDestroy;
		}
		
		
		[MethodImpl(MethodImplOptions.NoInlining)]
		private void CloseHandle ()
		{
			if (autoDestroy)
			{
				TargetJoint2D_Destruct(self);
			}
		}
		
		[MethodImpl(MethodImplOptions.NoInlining)]
		void IDisposable.Dispose ()
		{
			Dispose();
		}
		
		[MethodImpl(MethodImplOptions.NoInlining)]
		public void Dispose ()
		{
			Dispose2(true);
		}
	
	
		/// <summary>
		/// Disposing handlers run before the native object is destroyed, so they can still use
		/// self. With disposing false, only the native side is released. Setting disposed makes any
		/// later call do nothing.
		/// </summary>
		[MethodImpl(MethodImplOptions.NoInlining)]
		protected virtual void Dispose2 (bool disposing)
		{
			if (!disposed)
			{
				if (disposing)
				{
					disposingHandler?.Invoke();
				}
				CloseHandle();
				InitSelf(IntPtr.Zero);
				disposed = true;
			}
		}
		
		[MethodImpl(MethodImplOptions.NoInlining)]
		protected virtual void ConstructNative ()
		{
			// value-only child classes need not create a class on the native side
		}
		
		[MethodImpl(MethodImplOptions.NoInlining)]
		public void CreateJointOnBody (IntPtr anchoredBody)
		{
			TargetJoint2D_CreateJointOnBody(self, anchoredBody);
		}
		public Vector2 Anchor
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			set
			{
				// TempAllocator pins a copy of the vector, and the pinned address is valid only
				// inside the using block, which ends right after the native call.
				using (TempAllocator @__value_tempalloc = new TempAllocator(value))
					TargetJoint2D_SetAnchor(self, @__value_tempalloc.handle.AddrOfPinnedObject());
			}
		}
		/// <summary>
		/// These properties only write to the native joint, because no getters are defined.
		/// </summary>
		public float DumpingRatio { [MethodImpl(MethodImplOptions.NoInlining)] set { TargetJoint2D_SetDumpingRatio(self, value); } }
		public float Frequency { [MethodImpl(MethodImplOptions.NoInlining)] set { TargetJoint2D_SetFrequency(self, value); } }
		public float MaxForce { [MethodImpl(MethodImplOptions.NoInlining)] set { TargetJoint2D_SetMaxForce(self, value); } }
		public Vector2 Target
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			set
			{
				using (TempAllocator @__value_tempalloc = new TempAllocator(value))
					TargetJoint2D_SetTarget(self, @__value_tempalloc.handle.AddrOfPinnedObject());
			}
		}
	}
}
