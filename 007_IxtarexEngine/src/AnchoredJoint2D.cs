using System;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;
using System.Runtime.InteropServices.ComTypes;
using Ixtarex.Templates;
using Ixtarex.Util;
using Debug = Ixtarex.Util.DebugUtils;

namespace Ixtarex.Engine
{
	/// <summary>
	/// Abstract base for joints that tie a point on one body to a point on a connected body;
	/// concrete joint types derive from it.
	/// </summary>
	[Component("Physics/AnchoredJoint2D", true)]
	public abstract class AnchoredJoint2D : Joint2D, IDisposable, INativeReference
	{
		public event Action OnConnectedBodyChanged
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			add { }
			[MethodImpl(MethodImplOptions.NoInlining)]
			remove { }
		}

		[DllImport("__Internal", CallingConvention = CallingConvention.Cdecl)]
		[MethodImpl(MethodImplOptions.NoInlining)]
		static extern void			AnchoredJoint2D_Destruct(IntPtr self);
		/// <summary>
		/// The anchor is written into caller-owned memory behind ret; the result is read from that
		/// memory, not from the pointer.
		/// </summary>
		[DllImport("__Internal", CallingConvention = CallingConvention.Cdecl)]
		[MethodImpl(MethodImplOptions.NoInlining)]
		static extern void			AnchoredJoint2D_GetAnchor(
			[In] IntPtr self,
			[In][Out] IntPtr ret
		);
		[DllImport("__Internal", CallingConvention = CallingConvention.Cdecl)]
		[MethodImpl(MethodImplOptions.NoInlining)]
		static extern void			AnchoredJoint2D_SetAnchor(
			[In] IntPtr self,
			[In] IntPtr value
		);
		/// <summary>
		/// Same caller-owned output buffer as AnchoredJoint2D_GetAnchor.
		/// </summary>
		[DllImport("__Internal", CallingConvention = CallingConvention.Cdecl)]
		[MethodImpl(MethodImplOptions.NoInlining)]
		static extern void			AnchoredJoint2D_GetConnectedAnchor(
			[In] IntPtr self,
			[In][Out] IntPtr ret
		);
		[DllImport("__Internal", CallingConvention = CallingConvention.Cdecl)]
		[MethodImpl(MethodImplOptions.NoInlining)]
		static extern void			AnchoredJoint2D_SetConnectedAnchor(
			[In] IntPtr self,
			[In] IntPtr value
		);
		/// <summary>
		/// Argument order matters: the anchored body comes first and the connected body second,
		/// both as raw native pointers.
		/// </summary>
		[DllImport("__Internal", CallingConvention = CallingConvention.Cdecl)]
		[MethodImpl(MethodImplOptions.NoInlining)]
		static extern void 			AnchoredJoint2D_CreateJointBetweenBodies_private(
			[In] IntPtr self,
			[In] IntPtr anchoredBody,
			[In] IntPtr connectedBody
		);

		// Properties
		public RigidBody2D ConnectedBody { [MethodImpl(MethodImplOptions.NoInlining)] set { } }
		public Vector2 Anchor { [MethodImpl(MethodImplOptions.NoInlining)] set { } }
		public Vector2 ConnectedAnchor { [MethodImpl(MethodImplOptions.NoInlining)] set { } }

		// Variables
		private RigidBody2D connectedBody;
		/// <summary>
		/// Native joint handle; every AnchoredJoint2D_ extern takes it as its first argument.
		/// </summary>
		[TemplateIgnore(true)] private IntPtr self;

		// Delegates
		private Action y;
		private Action z;

		// Variables
		private bool autoDestroy;
		/// <summary>
		/// Set once the native joint has been released, so that release happens only once.
		/// </summary>
		private bool disposed;

		[MethodImpl(MethodImplOptions.NoInlining)]
		protected AnchoredJoint2D() { }

		[MethodImpl(MethodImplOptions.NoInlining)]
		public override void OnStart() { }

		[MethodImpl(MethodImplOptions.NoInlining)]
		public override void OnStop() { }

		[MethodImpl(MethodImplOptions.NoInlining)]
		private void CreateJoint() { }

		[TemplateIgnore(true)]
		IntPtr INativeReference.Self { [MethodImpl(MethodImplOptions.NoInlining)] get { return self; } }

		protected event Action Disposing
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			add { }
			[MethodImpl(MethodImplOptions.NoInlining)]
			remove { }
		}
		[MethodImpl(MethodImplOptions.NoInlining)]
		protected void InitSelf(IntPtr _self, bool autoDestroy = true) { }
		[MethodImpl(MethodImplOptions.NoInlining)]
		private void CloseHandle() { }
		[MethodImpl(MethodImplOptions.NoInlining)]
		void IDisposable.Dispose() { }
		[MethodImpl(MethodImplOptions.NoInlining)]
		public void Dispose() { }
		[MethodImpl(MethodImplOptions.NoInlining)]
		protected virtual void Dispose2(bool disposing) { }
		[MethodImpl(MethodImplOptions.NoInlining)]
		protected void CreateJointBetweenBodies_private(IntPtr anchoredBody, IntPtr connectedBody) { }

	}
}
