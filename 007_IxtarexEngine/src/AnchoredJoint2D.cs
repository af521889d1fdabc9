/*
 * Wraps a native two-body joint for a game object that has a RigidBody2D. A derived class supplies
 * the native object through InitSelf, and every call passes that pointer. OnStart builds the joint
 * between this object's body and ConnectedBody, or the world when ConnectedBody is null. A later
 * ConnectedBody change rebuilds the joint only while it is marked created, then tells
 * OnConnectedBodyChanged listeners. Dispose runs the Disposing handlers, destroys the native
 * object when autoDestroy is set, and clears the pointer.
 */
using System;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;
using System.Runtime.InteropServices.ComTypes;
using Ixtarex.Templates;
using Ixtarex.Util;
using PhysicsBox2D;

namespace Ixtarex.Engine
{
	[Component("Physics/AnchoredJoint2D", true)]
	public abstract class AnchoredJoint2D : Joint2D, IDisposable, INativeReference
	{
		public event Action OnConnectedBodyChanged
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			add { connectedBodyChangedHandler += value; }
			[MethodImpl(MethodImplOptions.NoInlining)]
			remove { connectedBodyChangedHandler -= value; }
		}

		[DllImport("__Internal", CallingConvention = CallingConvention.Cdecl)]
		[MethodImpl(MethodImplOptions.NoInlining)]
		static extern void			AnchoredJoint2D_Destruct(IntPtr self);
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
		[DllImport("__Internal", CallingConvention = CallingConvention.Cdecl)]
		[MethodImpl(MethodImplOptions.NoInlining)]
		static extern void 			AnchoredJoint2D_CreateJointBetweenBodies_private(
			[In] IntPtr self,
			[In] IntPtr anchoredBody,
			[In] IntPtr connectedBody
		);

		// Properties
		/// <summary>
		/// A joint already made is made again between the bodies as they are now. Null joins the
		/// body to the world.
		/// </summary>
		public RigidBody2D ConnectedBody
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			set
			{
				// Stored first so that CreateJoint reads the new body. Before OnStart, or after
				// OnStop, the value is only kept and is used by the next OnStart.
				connectedBody = value;
				if (jointCreated)
				{
					CreateJoint();
				}
				// Listeners run after any rebuild, so the joint they see already uses the new
				// body.
				if (connectedBodyChangedHandler != null)
				{
					connectedBodyChangedHandler();
				}
			}
		}
		public Vector2 Anchor
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			set
			{
				// The vector is copied into a pinned temporary whose address goes to native code,
				// and the using statement disposes it right after the call returns.
				using (TempAllocator @__value_tempalloc = new TempAllocator(value))
					AnchoredJoint2D_SetAnchor((this as INativeReference).Self, @__value_tempalloc.handle.AddrOfPinnedObject());
			}
		}
		public Vector2 ConnectedAnchor
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			set
			{
				// Same pinned-temporary pattern as Anchor.
				using (TempAllocator @__value_tempalloc = new TempAllocator(value))
					AnchoredJoint2D_SetConnectedAnchor((this as INativeReference).Self, @__value_tempalloc.handle.AddrOfPinnedObject());
			}
		}

		// Variables
		private RigidBody2D connectedBody;
		/// <summary>
		/// Native object pointer, set only through InitSelf; IntPtr.Zero after Dispose.
		/// </summary>
		[TemplateIgnore(true)] private IntPtr self;

		// Delegates
		private Action connectedBodyChangedHandler;
		private Action disposingHandler;

		// Variables
		private bool autoDestroy;
		private bool disposed;
		/// <summary>
		/// Set while the native joint joins the bodies: from OnStart to OnStop.
		/// </summary>
		private bool jointCreated;

		[MethodImpl(MethodImplOptions.NoInlining)]
		protected AnchoredJoint2D() { }

		[MethodImpl(MethodImplOptions.NoInlining)]
		public override void OnStart()
		{
			CreateJoint();
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public override void OnStop()
		{
			// Only the flag is cleared and no native call is made, so a ConnectedBody change after
			// this just stores the body.
			jointCreated = false;
		}

		/// <summary>
		/// Joins the body of this game object to the connected body (or to the world). A joint on a
		/// game object with no body joins nothing and says so.
		/// </summary>
		[MethodImpl(MethodImplOptions.NoInlining)]
		private void CreateJoint()
		{
			// Either no game object or no RigidBody2D on it leaves anchoredBody null and takes the
			// error path.
			RigidBody2D anchoredBody = GameObject == null ? null : GameObject.GetComponent<RigidBody2D>();
			if (anchoredBody == null)
			{
				jointCreated = false;
				Logs.Log.Error(GetType().Name, "The joint has no RigidBody2D on its game object to anchor to");
				return;
			}
			// IntPtr.Zero stands for no connected body, which the property's summary calls joining
			// to the world.
			CreateJointBetweenBodies_private((anchoredBody as INativeReference).Self, connectedBody == null ? IntPtr.Zero : (connectedBody as INativeReference).Self);
			jointCreated = true;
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
			// autoDestroy decides whether disposal calls the native destructor; it is true by
			// default.
			this.autoDestroy = autoDestroy;
		}
		[MethodImpl(MethodImplOptions.NoInlining)]
		private void CloseHandle()
		{
			if (autoDestroy)
			{
				AnchoredJoint2D_Destruct(self);
			}
		}
		[MethodImpl(MethodImplOptions.NoInlining)]
		void IDisposable.Dispose()
		{
			Dispose();
		}
		[MethodImpl(MethodImplOptions.NoInlining)]
		public void Dispose()
		{
			Dispose2(true);
		}
		[MethodImpl(MethodImplOptions.NoInlining)]
		protected virtual void Dispose2(bool disposing)
		{
			// The disposed flag makes a second call do nothing.
			if (!disposed)
			{
				// Disposing listeners run only for a disposing call, which is the only kind
				// Dispose makes, and they run before the native object goes away.
				if (disposing && disposingHandler != null)
				{
					disposingHandler();
				}
				CloseHandle();
				// Clears the pointer after destruction; this also sets autoDestroy back to true.
				InitSelf(IntPtr.Zero);
				disposed = true;
			}
		}
		[MethodImpl(MethodImplOptions.NoInlining)]
		protected void CreateJointBetweenBodies_private(IntPtr anchoredBody, IntPtr connectedBody)
		{
			AnchoredJoint2D_CreateJointBetweenBodies_private((this as INativeReference).Self, anchoredBody, connectedBody);
		}

	}
}
