/*
 * Wraps a native slider joint: the constructor obtains a pointer from SliderJoint2D_Construct,
 * stores it with ownership in self, then calls ConstructNative. The motor, the limits and their
 * enable flags are read and written directly through that pointer, and the translation limits
 * travel by value in JointTranslationLimits2D. Disposal notifies Disposing subscribers, frees the
 * native joint when it is owned, and zeroes self.
 */
using System;
using System.Runtime.InteropServices;
using System.Runtime.CompilerServices;
using Ixtarex.Templates;
using Ixtarex.Util;

namespace Ixtarex.Engine
{
	[Component("Physics/SliderJoint2D", false)]
	public class  SliderJoint2D : AnchoredJoint2D, IDisposable, INativeReference
	{
		/// <summary>
		/// Passed as the first argument to every native call; it is zero after Dispose2 completes.
		/// </summary>
		[TemplateIgnore(true)]
		private IntPtr self;
#pragma warning disable 414, 169, 649
		private Action disposingHandler;
#pragma warning restore 414, 169, 649

		/// <summary>
		/// Controls whether CloseHandle calls SliderJoint2D_Destruct; this wrapper never destroys a
		/// pointer that was passed to InitSelf with false.
		/// </summary>
		private bool autoDestroy;
		/// <summary>
		/// Latch that turns every Dispose after the first into a no-op.
		/// </summary>
		private bool disposed;

		[DllImport("__Internal", CallingConvention = CallingConvention.Cdecl)]
		[MethodImpl (MethodImplOptions.NoInlining)]
		private extern static void SliderJoint2D_Destruct(IntPtr self);

		[DllImport("__Internal", CallingConvention = CallingConvention.Cdecl)]
		[MethodImpl (MethodImplOptions.NoInlining)]
		private extern static IntPtr SliderJoint2D_Construct();
		/// <summary>
		/// autoDestroy is true, so disposing this wrapper calls SliderJoint2D_Destruct and
		/// releases the native joint. ConstructNative sees self already set, but it runs before
		/// any subclass constructor body.
		/// </summary>
		[MethodImpl (MethodImplOptions.NoInlining)]
		public SliderJoint2D()
		{
			InitSelf(SliderJoint2D_Construct(), true);
			ConstructNative();
		}

		[DllImport("__Internal", CallingConvention = CallingConvention.Cdecl)]
		[MethodImpl (MethodImplOptions.NoInlining)]
		[return:MarshalAs(UnmanagedType.U1)]
		private extern static bool SliderJoint2D_GetUseMotor(IntPtr self);
		[DllImport("__Internal", CallingConvention = CallingConvention.Cdecl)]
		[MethodImpl (MethodImplOptions.NoInlining)]
		private extern static void SliderJoint2D_SetUseMotor(IntPtr self, [MarshalAs(UnmanagedType.U1)]bool value );

		[DllImport("__Internal", CallingConvention = CallingConvention.Cdecl)]
		[MethodImpl (MethodImplOptions.NoInlining)]
		private extern static JointMotor2D SliderJoint2D_GetMotor(IntPtr self);
		[DllImport("__Internal", CallingConvention = CallingConvention.Cdecl)]
		[MethodImpl (MethodImplOptions.NoInlining)]
		private extern static void SliderJoint2D_SetMotor(IntPtr self, JointMotor2D value );

		[DllImport("__Internal", CallingConvention = CallingConvention.Cdecl)]
		[MethodImpl (MethodImplOptions.NoInlining)]
		[return:MarshalAs(UnmanagedType.U1)]
		private extern static bool SliderJoint2D_GetUseLimits(IntPtr self);
		[DllImport("__Internal", CallingConvention = CallingConvention.Cdecl)]
		[MethodImpl (MethodImplOptions.NoInlining)]
		private extern static void SliderJoint2D_SetUseLimits(IntPtr self, [MarshalAs(UnmanagedType.U1)]bool value );

		[DllImport("__Internal", CallingConvention = CallingConvention.Cdecl)]
		[MethodImpl (MethodImplOptions.NoInlining)]
		private extern static JointTranslationLimits2D SliderJoint2D_GetLimits(IntPtr self);
		[DllImport("__Internal", CallingConvention = CallingConvention.Cdecl)]
		[MethodImpl (MethodImplOptions.NoInlining)]
		private extern static void SliderJoint2D_SetLimits(IntPtr self, JointTranslationLimits2D value );

		/// <summary>
		/// Returned as a bare float; the public property wraps it in an Angle on every get.
		/// </summary>
		[DllImport("__Internal", CallingConvention = CallingConvention.Cdecl)]
		[MethodImpl (MethodImplOptions.NoInlining)]
		private extern static float SliderJoint2D_GetReferenceAngle_private(IntPtr self);
		public Angle ReferenceAngle { [MethodImpl (MethodImplOptions.NoInlining)] get {
			return new Angle(SliderJoint2D_GetReferenceAngle_private(self));
		}}

		[DllImport("__Internal", CallingConvention = CallingConvention.Cdecl)]
		[MethodImpl (MethodImplOptions.NoInlining)]
		private extern static float SliderJoint2D_GetMotorForce(IntPtr self, float timeStep);

		[DllImport("__Internal", CallingConvention = CallingConvention.Cdecl)]
		[MethodImpl (MethodImplOptions.NoInlining)]
		private extern static float SliderJoint2D_GetJointTranslation(IntPtr self);

		[DllImport("__Internal", CallingConvention = CallingConvention.Cdecl)]
		[MethodImpl (MethodImplOptions.NoInlining)]
		private extern static float SliderJoint2D_GetJointSpeed(IntPtr self);

		/// <summary>
		/// Lets code that holds only an INativeReference obtain the native pointer; it reads zero
		/// after disposal.
		/// </summary>
		[TemplateIgnore(true)]
		IntPtr INativeReference.Self { [MethodImpl (MethodImplOptions.NoInlining)] get { return self; } }
		protected event Action Disposing { [MethodImpl (MethodImplOptions.NoInlining)] add { disposingHandler += value; } [MethodImpl (MethodImplOptions.NoInlining)] remove { disposingHandler -= value; }  }
		/// <summary>
		/// Overwrites self and the ownership flag without destroying a previously held joint.
		/// </summary>
		[MethodImpl (MethodImplOptions.NoInlining)]
		protected void InitSelf(IntPtr _self, bool autoDestroy = true)
		{
			self = _self;
			this.autoDestroy = autoDestroy;
		}

		/// <summary>
		/// Skips the native destructor for joints this wrapper does not own, but Dispose2 still
		/// clears self afterwards.
		/// </summary>
		[MethodImpl (MethodImplOptions.NoInlining)]
		private void CloseHandle()
		{
			if (autoDestroy)
			{
				SliderJoint2D_Destruct(self);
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
		/// Subscribers are invoked only when disposing is true, and before CloseHandle, so self is
		/// still live for them. Afterwards InitSelf(IntPtr.Zero) also resets autoDestroy to true,
		/// and disposed is set last.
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
		/// Runs from the constructor after InitSelf, so an override can pass self to native calls;
		/// derived field initializers have already run.
		/// </summary>
		[MethodImpl (MethodImplOptions.NoInlining)]
		protected virtual void ConstructNative()
		{
			// value-only child classes need not create a class on the native side
		}
		/// <summary>
		/// Each assignment is sent to native code at once.
		/// </summary>
		public bool UseMotor { [MethodImpl (MethodImplOptions.NoInlining)] get {
			return SliderJoint2D_GetUseMotor(self);
		} [MethodImpl (MethodImplOptions.NoInlining)] set {
			SliderJoint2D_SetUseMotor(self, value);
		}}
		/// <summary>
		/// The getter returns a JointMotor2D copy; setting MotorSpeed on that copy changes nothing
		/// until the whole struct is assigned back.
		/// </summary>
		[VisibleIf("UseMotor")]
		public JointMotor2D Motor { [MethodImpl (MethodImplOptions.NoInlining)] get {
			return SliderJoint2D_GetMotor(self);
		} [MethodImpl (MethodImplOptions.NoInlining)] set {
			SliderJoint2D_SetMotor(self, value);
		}}

		public bool UseLimits { [MethodImpl (MethodImplOptions.NoInlining)] get {
			return SliderJoint2D_GetUseLimits(self);
		} [MethodImpl (MethodImplOptions.NoInlining)] set {
			SliderJoint2D_SetUseLimits(self, value);
		}}
		/// <summary>
		/// Example: var l = joint.Limits; l.LowerTranslation = -1; l.UpperTranslation = 1;
		/// joint.Limits = l; the bounds reach native code only at that last assignment.
		/// </summary>
		[VisibleIf("UseLimits")]
		public JointTranslationLimits2D Limits { [MethodImpl (MethodImplOptions.NoInlining)] get {
			return SliderJoint2D_GetLimits(self);
		} [MethodImpl (MethodImplOptions.NoInlining)] set {
			SliderJoint2D_SetLimits(self, value);
		}}
	}
}
