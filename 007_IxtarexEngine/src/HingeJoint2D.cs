/*
 * Wraps a native hinge joint behind managed properties: the constructor asks native code for a new
 * joint, stores the returned pointer in self, then runs the ConstructNative hook. Every property
 * reads or writes through self straight to an exported native function, so no joint state is
 * cached on the managed side. Dispose runs the Disposing subscribers, destroys the native joint
 * when this wrapper owns it, then clears self so that later native calls receive IntPtr.Zero.
 */
using System;
using System.Runtime.InteropServices;
using System.Runtime.CompilerServices;
using Ixtarex.Templates;
using Ixtarex.Util;

namespace Ixtarex.Engine
{
	[Component("Physics/HingeJoint2D", false)]
	public class  HingeJoint2D : AnchoredJoint2D, IDisposable, INativeReference
	{
		/// <summary>
		/// Native pointer handed to every extern call below; InitSelf sets it, and it is reset to
		/// IntPtr.Zero once disposal finishes.
		/// </summary>
		[TemplateIgnore(true)]
		private IntPtr self;
#pragma warning disable 414, 169, 649
		private Action disposingHandler;
#pragma warning restore 414, 169, 649

		/// <summary>
		/// True when this wrapper owns the native joint and CloseHandle must destroy it;
		/// InitSelf(ptr, false) wraps a joint owned elsewhere.
		/// </summary>
		private bool autoDestroy;
		/// <summary>
		/// Lets Dispose2 run its body once; a second Dispose neither reinvokes handlers nor
		/// destroys the joint again.
		/// </summary>
		private bool disposed;

		[DllImport("__Internal", CallingConvention = CallingConvention.Cdecl)]
		[MethodImpl (MethodImplOptions.NoInlining)]
		private extern static void HingeJoint2D_Destruct(IntPtr self);

		[DllImport("__Internal", CallingConvention = CallingConvention.Cdecl)]
		[MethodImpl (MethodImplOptions.NoInlining)]
		private extern static IntPtr HingeJoint2D_Construct();
		/// <summary>
		/// The native joint is created with autoDestroy true, so Dispose calls
		/// HingeJoint2D_Destruct and releases it. ConstructNative
		/// runs once self is set, so an override can use it, but it runs before any subclass
		/// constructor body.
		/// </summary>
		[MethodImpl (MethodImplOptions.NoInlining)]
		public HingeJoint2D()
		{
			InitSelf(HingeJoint2D_Construct(), true);
			ConstructNative();
		}

		/// <summary>
		/// U1 marshals the bool as a single byte, matching the setter below.
		/// </summary>
		[DllImport("__Internal", CallingConvention = CallingConvention.Cdecl)]
		[MethodImpl (MethodImplOptions.NoInlining)]
		[return:MarshalAs(UnmanagedType.U1)]
		private extern static bool HingeJoint2D_GetUseMotor(IntPtr self);
		[DllImport("__Internal", CallingConvention = CallingConvention.Cdecl)]
		[MethodImpl (MethodImplOptions.NoInlining)]
		private extern static void HingeJoint2D_SetUseMotor(IntPtr self, [MarshalAs(UnmanagedType.U1)]bool value );

		[DllImport("__Internal", CallingConvention = CallingConvention.Cdecl)]
		[MethodImpl (MethodImplOptions.NoInlining)]
		private extern static JointMotor2D HingeJoint2D_GetMotor(IntPtr self);
		[DllImport("__Internal", CallingConvention = CallingConvention.Cdecl)]
		[MethodImpl (MethodImplOptions.NoInlining)]
		private extern static void HingeJoint2D_SetMotor(IntPtr self, JointMotor2D value );

		[DllImport("__Internal", CallingConvention = CallingConvention.Cdecl)]
		[MethodImpl (MethodImplOptions.NoInlining)]
		[return:MarshalAs(UnmanagedType.U1)]
		private extern static bool HingeJoint2D_GetUseLimits(IntPtr self);
		[DllImport("__Internal", CallingConvention = CallingConvention.Cdecl)]
		[MethodImpl (MethodImplOptions.NoInlining)]
		private extern static void HingeJoint2D_SetUseLimits(IntPtr self, [MarshalAs(UnmanagedType.U1)]bool value );

		[DllImport("__Internal", CallingConvention = CallingConvention.Cdecl)]
		[MethodImpl (MethodImplOptions.NoInlining)]
		private extern static JointAngleLimits2D HingeJoint2D_GetLimits(IntPtr self);
		[DllImport("__Internal", CallingConvention = CallingConvention.Cdecl)]
		[MethodImpl (MethodImplOptions.NoInlining)]
		private extern static void HingeJoint2D_SetLimits(IntPtr self, JointAngleLimits2D value );

		[DllImport("__Internal", CallingConvention = CallingConvention.Cdecl)]
		[MethodImpl (MethodImplOptions.NoInlining)]
		private extern static float HingeJoint2D_GetReferenceAngle_private(IntPtr self);
		/// <summary>
		/// The native call returns a raw float, which is wrapped in a new Angle on each read;
		/// nothing is stored.
		/// </summary>
		public Angle ReferenceAngle { [MethodImpl (MethodImplOptions.NoInlining)] get {
			return new Angle(HingeJoint2D_GetReferenceAngle_private(self));
		}}

		[DllImport("__Internal", CallingConvention = CallingConvention.Cdecl)]
		[MethodImpl (MethodImplOptions.NoInlining)]
		private extern static float HingeJoint2D_GetMotorTorque(IntPtr self, float timeStep);

		[DllImport("__Internal", CallingConvention = CallingConvention.Cdecl)]
		[MethodImpl (MethodImplOptions.NoInlining)]
		private extern static float HingeJoint2D_GetJointAngle_private(IntPtr self);
		public Angle JointAngle { [MethodImpl (MethodImplOptions.NoInlining)] get { return new Angle(HingeJoint2D_GetJointAngle_private(self)); }}

		[DllImport("__Internal", CallingConvention = CallingConvention.Cdecl)]
		[MethodImpl (MethodImplOptions.NoInlining)]
		private extern static float HingeJoint2D_GetJointSpeed(IntPtr self);

		[TemplateIgnore(true)]
		IntPtr INativeReference.Self { [MethodImpl (MethodImplOptions.NoInlining)] get { return self; } }
		/// <summary>
		/// Subscribers run inside Dispose2 before CloseHandle, so they can still reach the native
		/// joint through self.
		/// </summary>
		protected event Action Disposing { [MethodImpl (MethodImplOptions.NoInlining)] add { disposingHandler += value; } [MethodImpl (MethodImplOptions.NoInlining)] remove { disposingHandler -= value; }  }
		/// <summary>
		/// Replaces the pointer and ownership flag without freeing any joint already held; Dispose2
		/// calls it with IntPtr.Zero, which also resets autoDestroy to its default of true.
		/// </summary>
		[MethodImpl (MethodImplOptions.NoInlining)]
		protected void InitSelf(IntPtr _self, bool autoDestroy = true)
		{
			self = _self;
			this.autoDestroy = autoDestroy;
		}

		[MethodImpl (MethodImplOptions.NoInlining)]
		private void CloseHandle()
		{
			if (autoDestroy)
			{
				HingeJoint2D_Destruct(self);
			}
		}
		[MethodImpl (MethodImplOptions.NoInlining)]
		void IDisposable.Dispose()
		{
			Dispose();
		}

		[MethodImpl (MethodImplOptions.NoInlining)]
		public void Dispose()
		{
			Dispose2(true);
		}

		/// <summary>
		/// Order matters: handlers run first while self is still valid, then the joint is
		/// destroyed, then self is zeroed so the stale pointer is not passed on. With disposing
		/// false, the handlers are skipped but the native joint is still released.
		/// </summary>
		[MethodImpl (MethodImplOptions.NoInlining)]
		protected virtual void Dispose2(bool disposing)
		{
			if (!disposed)
			{
				if(disposing)
				{
					disposingHandler?.Invoke();
				}
				CloseHandle();
				InitSelf(IntPtr.Zero);
				disposed = true;
			}
		}

		/// <summary>
		/// An override sees self and any derived field initializers already in place, since C# runs
		/// field initializers before the base constructor.
		/// </summary>
		[MethodImpl (MethodImplOptions.NoInlining)]
		protected virtual void ConstructNative()
		{
			// value-only child classes need not create a class on the native side
		}
		public bool UseMotor { [MethodImpl (MethodImplOptions.NoInlining)] get {
			return HingeJoint2D_GetUseMotor(self);
		} [MethodImpl (MethodImplOptions.NoInlining)] set {
			HingeJoint2D_SetUseMotor(self, value);
		}}
		/// <summary>
		/// JointMotor2D is a struct, so Motor returns a copy: after var m = joint.Motor;
		/// m.MotorSpeed = 2; the joint changes only once joint.Motor = m is assigned back.
		/// </summary>
		[VisibleIf("UseMotor")]
		public JointMotor2D Motor { [MethodImpl (MethodImplOptions.NoInlining)] get {
			return HingeJoint2D_GetMotor(self);
		} [MethodImpl (MethodImplOptions.NoInlining)] set {
			HingeJoint2D_SetMotor(self, value);
		}}

		public bool UseLimits { [MethodImpl (MethodImplOptions.NoInlining)] get {
			return HingeJoint2D_GetUseLimits(self);
		} [MethodImpl (MethodImplOptions.NoInlining)] set {
			HingeJoint2D_SetUseLimits(self, value);
		}}
		/// <summary>
		/// As with Motor, the getter returns a copy; edit it and assign it back for the native
		/// joint to see the change.
		/// </summary>
		[VisibleIf("UseLimits")]
		public JointAngleLimits2D Limits { [MethodImpl (MethodImplOptions.NoInlining)] get {
			return HingeJoint2D_GetLimits(self);
		} [MethodImpl (MethodImplOptions.NoInlining)] set {
			HingeJoint2D_SetLimits(self, value);
		}}
	}
}
