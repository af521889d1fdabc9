using System;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;
using ComponentModel = System.ComponentModel;
using Ixtarex.Templates;
using Ixtarex.Util;

namespace Ixtarex.Engine
{
	[Component("Physics/RigidBody2D", false)]
	public partial class RigidBody2D : Component, IDisposable, INativeReference
	{
		/// <summary>
		/// No native getter is imported for body type or rotation lock. These fields are therefore
		/// the only managed record of the values last sent through the _private setters.
		/// </summary>
		RigidBodyType2D bodyType;
		bool isFreezedRotation;

		/// <summary>
		/// The "__Internal" library name resolves these entry points in the running executable, not
		/// a separately loaded library, so the native functions must be linked into the host. Cdecl
		/// must match how the natives are exported, or argument cleanup goes wrong.
		/// </summary>
		[DllImport("__Internal", EntryPoint = "RigidBody2D_Destruct", CallingConvention = CallingConvention.Cdecl)]
		[MethodImpl(MethodImplOptions.NoInlining)]
		extern static void RigidBody2D_Destruct(IntPtr self);

		[DllImport("__Internal", EntryPoint = "RigidBody2D_Construct", CallingConvention = CallingConvention.Cdecl)]
		[MethodImpl(MethodImplOptions.NoInlining)]
		extern static IntPtr RigidBody2D_Construct();

		/// <summary>
		/// The enum travels as its underlying integer, so the RigidBodyType2D values must keep the
		/// same numbering as the native side. The same holds for CollisionDetectionMode2D and
		/// ForceMode2D.
		/// </summary>
		[DllImport("__Internal", EntryPoint = "RigidBody2D_SetBodyType_private", CallingConvention = CallingConvention.Cdecl)]
		[MethodImpl(MethodImplOptions.NoInlining)]
		extern static void RigidBody2D_SetBodyType_private(IntPtr self, RigidBodyType2D value);

		/// <summary>
		/// The U1 on the return makes the result a one-byte bool. The default bool marshalling is a
		/// four-byte BOOL and would read bytes the native side never wrote. The same applies to
		/// every bool parameter and return below.
		/// </summary>
		[DllImport("__Internal", EntryPoint = "RigidBody2D_GetSimulated", CallingConvention = CallingConvention.Cdecl)]
		[MethodImpl(MethodImplOptions.NoInlining)]
		[return: MarshalAs(UnmanagedType.U1)]
		extern static bool RigidBody2D_GetSimulated(IntPtr self);

		[DllImport("__Internal", EntryPoint = "RigidBody2D_SetSimulated", CallingConvention = CallingConvention.Cdecl)]
		[MethodImpl(MethodImplOptions.NoInlining)]
		extern static void RigidBody2D_SetSimulated(IntPtr self, [MarshalAs(UnmanagedType.U1)] bool value);

		[DllImport("__Internal", EntryPoint = "RigidBody2D_GetSleepingAllowed", CallingConvention = CallingConvention.Cdecl)]
		[MethodImpl(MethodImplOptions.NoInlining)]
		[return: MarshalAs(UnmanagedType.U1)]
		extern static bool RigidBody2D_GetSleepingAllowed(IntPtr self);

		[DllImport("__Internal", EntryPoint = "RigidBody2D_SetSleepingAllowed", CallingConvention = CallingConvention.Cdecl)]
		[MethodImpl(MethodImplOptions.NoInlining)]
		extern static void RigidBody2D_SetSleepingAllowed(IntPtr self, [MarshalAs(UnmanagedType.U1)] bool value);

		[DllImport("__Internal", EntryPoint = "RigidBody2D_GetLinearDrag", CallingConvention = CallingConvention.Cdecl)]
		[MethodImpl(MethodImplOptions.NoInlining)]
		extern static float RigidBody2D_GetLinearDrag(IntPtr self);

		[DllImport("__Internal", EntryPoint = "RigidBody2D_SetLinearDrag", CallingConvention = CallingConvention.Cdecl)]
		[MethodImpl(MethodImplOptions.NoInlining)]
		extern static void RigidBody2D_SetLinearDrag(IntPtr self, float value);

		[DllImport("__Internal", EntryPoint = "RigidBody2D_GetAngularDrag", CallingConvention = CallingConvention.Cdecl)]
		[MethodImpl(MethodImplOptions.NoInlining)]
		extern static float RigidBody2D_GetAngularDrag(IntPtr self);

		[DllImport("__Internal", EntryPoint = "RigidBody2D_SetAngularDrag", CallingConvention = CallingConvention.Cdecl)]
		[MethodImpl(MethodImplOptions.NoInlining)]
		extern static void RigidBody2D_SetAngularDrag(IntPtr self, float value);

		/// <summary>
		/// The vector comes back through ret, not as the return value. The caller must pass a
		/// pointer to writable storage for one Vector2 that stays in place for the whole call.
		/// </summary>
		[DllImport("__Internal", EntryPoint = "RigidBody2D_GetLinearVelocity", CallingConvention = CallingConvention.Cdecl)]
		[MethodImpl(MethodImplOptions.NoInlining)]
		extern static void RigidBody2D_GetLinearVelocity(IntPtr self, IntPtr ret);

		/// <summary>
		/// The velocity is passed by address, so the pointed-to Vector2 must stay valid until the
		/// call returns. The other IntPtr vector arguments below work the same way.
		/// </summary>
		[DllImport("__Internal", EntryPoint = "RigidBody2D_SetLinearVelocity", CallingConvention = CallingConvention.Cdecl)]
		[MethodImpl(MethodImplOptions.NoInlining)]
		extern static void RigidBody2D_SetLinearVelocity(IntPtr self, IntPtr velocity);

		[DllImport("__Internal", EntryPoint = "RigidBody2D_GetAngularVelocity", CallingConvention = CallingConvention.Cdecl)]
		[MethodImpl(MethodImplOptions.NoInlining)]
		extern static float RigidBody2D_GetAngularVelocity(IntPtr self);

		[DllImport("__Internal", EntryPoint = "RigidBody2D_SetAngularVelocity", CallingConvention = CallingConvention.Cdecl)]
		[MethodImpl(MethodImplOptions.NoInlining)]
		extern static void RigidBody2D_SetAngularVelocity(IntPtr self, float value);

		/// <summary>
		/// Center of mass has only a native getter, so it is not exposed as a settable value.
		/// </summary>
		[DllImport("__Internal", EntryPoint = "RigidBody2D_GetCenterOfMass", CallingConvention = CallingConvention.Cdecl)]
		[MethodImpl(MethodImplOptions.NoInlining)]
		extern static void RigidBody2D_GetCenterOfMass(IntPtr self, IntPtr ret);

		[DllImport("__Internal", EntryPoint = "RigidBody2D_GetCollisionDetectionMode", CallingConvention = CallingConvention.Cdecl)]
		[MethodImpl(MethodImplOptions.NoInlining)]
		extern static CollisionDetectionMode2D RigidBody2D_GetCollisionDetectionMode(IntPtr self);

		[DllImport("__Internal", EntryPoint = "RigidBody2D_SetCollisionDetectionMode", CallingConvention = CallingConvention.Cdecl)]
		[MethodImpl(MethodImplOptions.NoInlining)]
		extern static void RigidBody2D_SetCollisionDetectionMode(IntPtr self, CollisionDetectionMode2D value);

		[DllImport("__Internal", EntryPoint = "RigidBody2D_SetFreezeRotation_private", CallingConvention = CallingConvention.Cdecl)]
		[MethodImpl(MethodImplOptions.NoInlining)]
		extern static void RigidBody2D_SetFreezeRotation_private(IntPtr self, [MarshalAs(UnmanagedType.U1)] bool value);

		[DllImport("__Internal", EntryPoint = "RigidBody2D_GetGravityScale", CallingConvention = CallingConvention.Cdecl)]
		[MethodImpl(MethodImplOptions.NoInlining)]
		extern static float RigidBody2D_GetGravityScale(IntPtr self);

		[DllImport("__Internal", EntryPoint = "RigidBody2D_SetGravityScale", CallingConvention = CallingConvention.Cdecl)]
		[MethodImpl(MethodImplOptions.NoInlining)]
		extern static void RigidBody2D_SetGravityScale(IntPtr self, float value);

		[DllImport("__Internal", EntryPoint = "RigidBody2D_GetContinuousForce", CallingConvention = CallingConvention.Cdecl)]
		[MethodImpl(MethodImplOptions.NoInlining)]
		extern static void RigidBody2D_GetContinuousForce(IntPtr self, IntPtr ret);

		[DllImport("__Internal", EntryPoint = "RigidBody2D_SetContinuousForce", CallingConvention = CallingConvention.Cdecl)]
		[MethodImpl(MethodImplOptions.NoInlining)]
		extern static void RigidBody2D_SetContinuousForce(IntPtr self, IntPtr value);

		[DllImport("__Internal", EntryPoint = "RigidBody2D_GetInertia", CallingConvention = CallingConvention.Cdecl)]
		[MethodImpl(MethodImplOptions.NoInlining)]
		extern static float RigidBody2D_GetInertia(IntPtr self);

		[DllImport("__Internal", EntryPoint = "RigidBody2D_GetMass", CallingConvention = CallingConvention.Cdecl)]
		[MethodImpl(MethodImplOptions.NoInlining)]
		extern static float RigidBody2D_GetMass(IntPtr self);

		/// <summary>
		/// Position and rotation go through _private natives, wrapped by SetPosition_private and
		/// SetRotation_private further down.
		/// </summary>
		[DllImport("__Internal", EntryPoint = "RigidBody2D_GetPosition_private", CallingConvention = CallingConvention.Cdecl)]
		[MethodImpl(MethodImplOptions.NoInlining)]
		extern static void RigidBody2D_GetPosition_private(IntPtr self, IntPtr ret);

		[DllImport("__Internal", EntryPoint = "RigidBody2D_SetPosition_private", CallingConvention = CallingConvention.Cdecl)]
		[MethodImpl(MethodImplOptions.NoInlining)]
		extern static void RigidBody2D_SetPosition_private(IntPtr self, IntPtr newPos);

		[DllImport("__Internal", EntryPoint = "RigidBody2D_GetRotation_private", CallingConvention = CallingConvention.Cdecl)]
		[MethodImpl(MethodImplOptions.NoInlining)]
		extern static float RigidBody2D_GetRotation_private(IntPtr self);

		[DllImport("__Internal", EntryPoint = "RigidBody2D_SetRotation_private", CallingConvention = CallingConvention.Cdecl)]
		[MethodImpl(MethodImplOptions.NoInlining)]
		extern static void RigidBody2D_SetRotation_private(IntPtr self, float value);

		[DllImport("__Internal", EntryPoint = "RigidBody2D_AddForce", CallingConvention = CallingConvention.Cdecl)]
		[MethodImpl(MethodImplOptions.NoInlining)]
		extern static void RigidBody2D_AddForce(IntPtr self, IntPtr force, ForceMode2D mode);

		[DllImport("__Internal", EntryPoint = "RigidBody2D_AddForceAtPosition", CallingConvention = CallingConvention.Cdecl)]
		[MethodImpl(MethodImplOptions.NoInlining)]
		extern static void RigidBody2D_AddForceAtPosition(IntPtr self, IntPtr force, IntPtr position, ForceMode2D mode);

		[DllImport("__Internal", EntryPoint = "RigidBody2D_AddTorque", CallingConvention = CallingConvention.Cdecl)]
		[MethodImpl(MethodImplOptions.NoInlining)]
		extern static void RigidBody2D_AddTorque(IntPtr self, float torque, ForceMode2D mode);

		/// <summary>
		/// Awake and sleeping are queried separately on the native side rather than derived from
		/// each other in managed code.
		/// </summary>
		[DllImport("__Internal", EntryPoint = "RigidBody2D_IsAwake", CallingConvention = CallingConvention.Cdecl)]
		[MethodImpl(MethodImplOptions.NoInlining)]
		[return: MarshalAs(UnmanagedType.U1)]
		extern static bool RigidBody2D_IsAwake(IntPtr self);

		[DllImport("__Internal", EntryPoint = "RigidBody2D_IsSleeping", CallingConvention = CallingConvention.Cdecl)]
		[MethodImpl(MethodImplOptions.NoInlining)]
		[return: MarshalAs(UnmanagedType.U1)]
		extern static bool RigidBody2D_IsSleeping(IntPtr self);

		/// <summary>
		/// The collider is a raw native pointer. Nothing on the managed side keeps the collider it
		/// came from alive while it stays attached.
		/// </summary>
		[DllImport("__Internal", EntryPoint = "RigidBody2D_AttachCollider", CallingConvention = CallingConvention.Cdecl)]
		[MethodImpl(MethodImplOptions.NoInlining)]
		extern static void RigidBody2D_AttachCollider(IntPtr self, IntPtr collider);

		[DllImport("__Internal", EntryPoint = "RigidBody2D_DetachCollider", CallingConvention = CallingConvention.Cdecl)]
		[MethodImpl(MethodImplOptions.NoInlining)]
		extern static void RigidBody2D_DetachCollider(IntPtr self, IntPtr collider);

		[DllImport("__Internal", EntryPoint = "RigidBody2D_ClearAttachedColliders", CallingConvention = CallingConvention.Cdecl)]
		[MethodImpl(MethodImplOptions.NoInlining)]
		extern static void RigidBody2D_ClearAttachedColliders(IntPtr self);

		public RigidBodyType2D BodyType
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			set { }
		}

		/// <summary>
		/// The editor hides this while IsStatic is true. The string must keep matching the property
		/// name exactly.
		/// </summary>
		[VisibleIfNot("IsStatic")]
		public bool FreezeRotation
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			set { }
		}

		/// <summary>
		/// IsDynamic is private, but the VisibleIf strings below name it. Renaming it without
		/// updating those strings would not be caught by the compiler.
		/// </summary>
		bool IsDynamic
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			get;
		}

		public bool IsKinematic
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			get;
		}

		public bool IsStatic
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			get;
		}

		/// <summary>
		/// C# constructor
		/// </summary>
		[MethodImpl(MethodImplOptions.NoInlining)]
		public RigidBody2D()
		{
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		protected override void OnCreate()
		{
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		protected override void OnDestroy()
		{
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public override void OnStart()
		{
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public override void OnStop()
		{
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public override void OnUpdate()
		{
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public void SetPosition( Vector2 pos )
		{
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public void SetRotation( Angle angle )
		{
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		void SetPositionAndRotationFromGameObject()
		{
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		private void RigidBody2D_OnStatusChanged( object sender, StatusChangedArgs e )
		{
		}
	}

	// Handle
	public partial class RigidBody2D : Component, IDisposable, INativeReference
	{
		/// <summary>
		/// self holds the native handle. It is assigned through InitSelf and is excluded from
		/// templates along with the explicit Self property.
		/// </summary>
		[TemplateIgnore( true )]
		IntPtr self;

		[TemplateIgnore( true )]
		IntPtr INativeReference.Self
		{
			[MethodImpl( MethodImplOptions.NoInlining )]
			get { return default( IntPtr ); }
		}

		protected event System.Action Disposing
		{
			[MethodImpl( MethodImplOptions.NoInlining )]
			add { }

			[MethodImpl( MethodImplOptions.NoInlining )]
			remove { }
		}

		System.Action ap;
		bool autoDestroy;

		/// <summary>
		/// Assigns a previously constructed native object to this wrapper.
		/// </summary>
		[MethodImpl( MethodImplOptions.NoInlining )]
		protected void InitSelf( IntPtr _self, bool autoDestroy = true )
		{
		}

		[MethodImpl( MethodImplOptions.NoInlining )]
		void CloseHandle()
		{
		}

		[MethodImpl( MethodImplOptions.NoInlining )]
		void IDisposable.Dispose()
		{
		}

		/// <summary>
		/// Both the public Dispose and the explicit IDisposable.Dispose are declared. Callers
		/// holding the class type and callers holding the interface can each reach disposal.
		/// </summary>
		[MethodImpl( MethodImplOptions.NoInlining )]
		public void Dispose()
		{
		}

		/// <summary>
		/// disposed starts false and belongs to the Dispose2 path.
		/// </summary>
		bool disposed = false;

		[MethodImpl( MethodImplOptions.NoInlining )]
		protected virtual void Dispose2( bool disposing )
		{
		}

		[MethodImpl( MethodImplOptions.NoInlining )]
		protected virtual void ConstructNative()
		{
		}
	}

	// Property related code
	public partial class RigidBody2D : Component, IDisposable, INativeReference
	{
		[MethodImpl(MethodImplOptions.NoInlining)]
		protected void SetBodyType_private(RigidBodyType2D value)
		{
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		protected void SetFreezeRotation_private(bool value)
		{
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		protected void SetPosition_private(Vector2 newPos)
		{
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		protected void SetRotation_private(float value)
		{
		}
	}

	// Function
	public partial class RigidBody2D : Component, IDisposable, INativeReference
	{
		/// <summary>
		/// The mode is passed straight to the native call as its integer value.
		/// </summary>
		[MethodImpl(MethodImplOptions.NoInlining)]
		public void AddForce(Vector2 force, ForceMode2D mode)
		{
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public void AddForceAtPosition(Vector2 force, Vector2 position, ForceMode2D mode)
		{
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public void AddTorque(float torque, ForceMode2D mode)
		{
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public void AttachCollider(IntPtr collider)
		{
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public void DetachCollider(IntPtr collider)
		{
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public void ClearAttachedColliders()
		{
		}
	}

	// Property
	public partial class RigidBody2D : Component, IDisposable, INativeReference
	{
		public bool Simulated
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			set { }
		}

		public bool SleepingAllowed
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			set { }
		}

		/// <summary>
		/// Drag, gravity scale and continuous force are shown in the editor only for dynamic
		/// bodies.
		/// </summary>
		[VisibleIf("IsDynamic")]
		public float LinearDrag
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			set { }
		}

		[VisibleIf("IsDynamic")]
		public float AngularDrag
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			set { }
		}

		/// <summary>
		/// Velocity is hidden from property grids and left out of templates, so it is not edited or
		/// stored as a setting.
		/// </summary>
		[ComponentModel.Browsable( false )]
		[TemplateIgnore( true )]
		public Vector2 LinearVelocity
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			set { }
		}

		[ComponentModel.Browsable( false )]
		[TemplateIgnore( true )]
		public float AngularVelocity
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			set { }
		}

		[VisibleIfNot("IsStatic")]
		public CollisionDetectionMode2D CollisionDetectionMode
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			set { }
		}

		[VisibleIf("IsDynamic")]
		public float GravityScale
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			set { }
		}

		[VisibleIf("IsDynamic")]
		public Vector2 ContinuousForce
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			set { }
		}

		/// <summary>
		/// Only native getters exist for inertia and mass, so both are read-only here.
		/// </summary>
		public float Inertia
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			get;
		}

		public float Mass
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			get;
		}
	}
}
