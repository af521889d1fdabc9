using System;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;
using Ixtarex.Templates;

namespace Ixtarex.Engine
{
	[Component("Physics/TargetJoint2D", false)]
    public class TargetJoint2D : Joint2D, IDisposable, INativeReference
    {
		[TemplateIgnore(true)]
		private IntPtr self;
		
		private Action disposingHandler;
		protected event Action Disposing { [MethodImpl(MethodImplOptions.NoInlining)] add {} [MethodImpl(MethodImplOptions.NoInlining)] remove {} }
		private bool autoDestroy;
		private bool disposed;
	
		[TemplateIgnore(true)]
		IntPtr INativeReference.Self {
			[MethodImpl(MethodImplOptions.NoInlining)]
			get;
		}
		/// <summary>
		/// Every entry point resolves against "__Internal", so the native side must be linked into
		/// the host executable rather than shipped as a separate library. Each one takes the native
		/// handle as its first argument.
		/// </summary>
		[DllImport("__Internal", CallingConvention = CallingConvention.Cdecl)] [MethodImpl(MethodImplOptions.NoInlining)] private static extern void TargetJoint2D_Destruct(IntPtr self);
		[DllImport("__Internal", CallingConvention = CallingConvention.Cdecl)] [MethodImpl(MethodImplOptions.NoInlining)] private static extern IntPtr TargetJoint2D_Construct();
		/// <summary>
		/// Vector2 values cross the boundary by pointer. The getter writes into the memory at ret,
		/// so the caller must supply a buffer at least the size of a Vector2.
		/// </summary>
		[DllImport("__Internal", CallingConvention = CallingConvention.Cdecl)] [MethodImpl(MethodImplOptions.NoInlining)] private static extern void TargetJoint2D_GetAnchor(IntPtr self, IntPtr ret);
		/// <summary>
		/// The setter reads the Vector2 from the memory at value instead of taking it by value.
		/// </summary>
		[DllImport("__Internal", CallingConvention = CallingConvention.Cdecl)] [MethodImpl(MethodImplOptions.NoInlining)] private static extern void TargetJoint2D_SetAnchor(IntPtr self, IntPtr value);
		/// <summary>
		/// Scalars are passed and returned directly as float, with no pointer marshalling.
		/// </summary>
		[DllImport("__Internal", CallingConvention = CallingConvention.Cdecl)] [MethodImpl(MethodImplOptions.NoInlining)] private static extern float TargetJoint2D_GetDumpingRatio(IntPtr self);
		[DllImport("__Internal", CallingConvention = CallingConvention.Cdecl)] [MethodImpl(MethodImplOptions.NoInlining)] private static extern void TargetJoint2D_SetDumpingRatio(IntPtr self, float value);
		[DllImport("__Internal", CallingConvention = CallingConvention.Cdecl)] [MethodImpl(MethodImplOptions.NoInlining)] private static extern float TargetJoint2D_GetFrequency(IntPtr self);
		[DllImport("__Internal", CallingConvention = CallingConvention.Cdecl)] [MethodImpl(MethodImplOptions.NoInlining)] private static extern void TargetJoint2D_SetFrequency(IntPtr self, float value);
		[DllImport("__Internal", CallingConvention = CallingConvention.Cdecl)] [MethodImpl(MethodImplOptions.NoInlining)] private static extern float TargetJoint2D_GetMaxForce(IntPtr self);
		[DllImport("__Internal", CallingConvention = CallingConvention.Cdecl)] [MethodImpl(MethodImplOptions.NoInlining)] private static extern void TargetJoint2D_SetMaxForce(IntPtr self, float value);
		[DllImport("__Internal", CallingConvention = CallingConvention.Cdecl)] [MethodImpl(MethodImplOptions.NoInlining)] private static extern void TargetJoint2D_GetTarget(IntPtr self, IntPtr ret);
		[DllImport("__Internal", CallingConvention = CallingConvention.Cdecl)] [MethodImpl(MethodImplOptions.NoInlining)] private static extern void TargetJoint2D_SetTarget(IntPtr self, IntPtr value);
		/// <summary>
		/// anchoredBody is a native body pointer, not a managed object, and it must stay valid for
		/// the duration of the call.
		/// </summary>
		[DllImport("__Internal", CallingConvention = CallingConvention.Cdecl)] [MethodImpl(MethodImplOptions.NoInlining)] private static extern void TargetJoint2D_CreateJointOnBody(IntPtr self, IntPtr anchoredBody);
		
		[MethodImpl(MethodImplOptions.NoInlining)]
		public TargetJoint2D () {}
		
		[MethodImpl(MethodImplOptions.NoInlining)]
		public override void OnStart () {}
		
		[MethodImpl(MethodImplOptions.NoInlining)]
		protected void InitSelf (IntPtr _self, bool autoDestroy = true) {}
		
		
		[MethodImpl(MethodImplOptions.NoInlining)]
		private void CloseHandle () {}
		
		[MethodImpl(MethodImplOptions.NoInlining)]
		void IDisposable.Dispose () {}
		
		[MethodImpl(MethodImplOptions.NoInlining)]
		public void Dispose () {}
	
	
		[MethodImpl(MethodImplOptions.NoInlining)]
		protected virtual void Dispose2 (bool disposing)	 {}
		
		[MethodImpl(MethodImplOptions.NoInlining)]
		protected virtual void ConstructNative () {}
		
		[MethodImpl(MethodImplOptions.NoInlining)]
		public void CreateJointOnBody (IntPtr anchoredBody) {}
		public Vector2 Anchor { [MethodImpl(MethodImplOptions.NoInlining)] set {} }
		public float DumpingRatio { [MethodImpl(MethodImplOptions.NoInlining)] set {} }
		public float Frequency { [MethodImpl(MethodImplOptions.NoInlining)] set {} }
		public float MaxForce { [MethodImpl(MethodImplOptions.NoInlining)] set {} }
		public Vector2 Target { [MethodImpl(MethodImplOptions.NoInlining)] set {} }
	}
}
