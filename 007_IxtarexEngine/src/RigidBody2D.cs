/*
 * Wraps a native 2D physics body as an engine component. Property writes, forces and collider
 * calls are forwarded through P/Invoke to functions resolved from the running process
 * ("__Internal"), and the native handle is kept in self. The constructor creates the native body.
 * OnCreate hooks the component status so that activation toggles simulation, and OnStart copies
 * the game object's X/Y position and Z rotation into the body and attaches that object's
 * colliders. OnUpdate copies the simulated pose back onto the game object, OnStop detaches the
 * colliders, and OnDestroy disposes the handle. Vectors cross as addresses of buffers, while
 * scalars, enums and bools cross by value.
 */
using System;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;
using ComponentModel = System.ComponentModel;
using Ixtarex.Templates;
using Ixtarex.Util;
using PhysicsBox2D;

namespace Ixtarex.Engine
{
	[Component("Physics/RigidBody2D", false)]
	public partial class RigidBody2D : Component, IDisposable, INativeReference
	{
		/// <summary>
		/// Managed copy of the type last written through BodyType. IsDynamic, IsKinematic, IsStatic
		/// and OnUpdate read this copy instead of asking the native body, so it stays in step only
		/// while type changes go through SetBodyType_private.
		/// </summary>
		RigidBodyType2D bodyType;
		bool isFreezedRotation;

		/// <summary>
		/// Frees the native body. Only CloseHandle calls it, and only when this wrapper owns the
		/// handle (autoDestroy).
		/// </summary>
		[DllImport("__Internal", EntryPoint = "RigidBody2D_Destruct", CallingConvention = CallingConvention.Cdecl)]
		[MethodImpl(MethodImplOptions.NoInlining)]
		extern static void RigidBody2D_Destruct(IntPtr self);

		/// <summary>
		/// Returns the handle of a newly created native body, which ConstructNative stores into
		/// self.
		/// </summary>
		[DllImport("__Internal", EntryPoint = "RigidBody2D_Construct", CallingConvention = CallingConvention.Cdecl)]
		[MethodImpl(MethodImplOptions.NoInlining)]
		extern static IntPtr RigidBody2D_Construct();

		[DllImport("__Internal", EntryPoint = "RigidBody2D_SetBodyType_private", CallingConvention = CallingConvention.Cdecl)]
		[MethodImpl(MethodImplOptions.NoInlining)]
		extern static void RigidBody2D_SetBodyType_private(IntPtr self, RigidBodyType2D value);

		/// <summary>
		/// MarshalAs U1 makes the bool cross as a single byte instead of the default four-byte
		/// Win32 BOOL. The native side must use a one-byte bool for the value to read correctly.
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
		/// Vector results come back through ret: the caller passes the address of Vector2-sized
		/// memory and the native function writes the result there.
		/// </summary>
		[DllImport("__Internal", EntryPoint = "RigidBody2D_GetLinearVelocity", CallingConvention = CallingConvention.Cdecl)]
		[MethodImpl(MethodImplOptions.NoInlining)]
		extern static void RigidBody2D_GetLinearVelocity(IntPtr self, IntPtr ret);

		/// <summary>
		/// Vector inputs also cross as an address, of a buffer that holds the value for the
		/// duration of the call.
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
		/// Position is returned through a buffer and rotation as a plain float; OnUpdate reads both
		/// each frame.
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

		/// <summary>
		/// Both callers in this class pass radians: SetRotation converts from degrees first, and
		/// SetPositionAndRotationFromGameObject passes the result of Math.Atan2 directly.
		/// </summary>
		[DllImport("__Internal", EntryPoint = "RigidBody2D_SetRotation_private", CallingConvention = CallingConvention.Cdecl)]
		[MethodImpl(MethodImplOptions.NoInlining)]
		extern static void RigidBody2D_SetRotation_private(IntPtr self, float value);

		/// <summary>
		/// The force vector goes by address and the ForceMode2D enum by value.
		/// </summary>
		[DllImport("__Internal", EntryPoint = "RigidBody2D_AddForce", CallingConvention = CallingConvention.Cdecl)]
		[MethodImpl(MethodImplOptions.NoInlining)]
		extern static void RigidBody2D_AddForce(IntPtr self, IntPtr force, ForceMode2D mode);

		[DllImport("__Internal", EntryPoint = "RigidBody2D_AddForceAtPosition", CallingConvention = CallingConvention.Cdecl)]
		[MethodImpl(MethodImplOptions.NoInlining)]
		extern static void RigidBody2D_AddForceAtPosition(IntPtr self, IntPtr force, IntPtr position, ForceMode2D mode);

		[DllImport("__Internal", EntryPoint = "RigidBody2D_AddTorque", CallingConvention = CallingConvention.Cdecl)]
		[MethodImpl(MethodImplOptions.NoInlining)]
		extern static void RigidBody2D_AddTorque(IntPtr self, float torque, ForceMode2D mode);

		[DllImport("__Internal", EntryPoint = "RigidBody2D_IsAwake", CallingConvention = CallingConvention.Cdecl)]
		[MethodImpl(MethodImplOptions.NoInlining)]
		[return: MarshalAs(UnmanagedType.U1)]
		extern static bool RigidBody2D_IsAwake(IntPtr self);

		[DllImport("__Internal", EntryPoint = "RigidBody2D_IsSleeping", CallingConvention = CallingConvention.Cdecl)]
		[MethodImpl(MethodImplOptions.NoInlining)]
		[return: MarshalAs(UnmanagedType.U1)]
		extern static bool RigidBody2D_IsSleeping(IntPtr self);

		/// <summary>
		/// collider is the native handle of a collider, obtained in OnStart through the collider's
		/// INativeReference.Self.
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

		/// <summary>
		/// Write-only. Going through SetBodyType_private updates the cached bodyType and the native
		/// body together.
		/// </summary>
		public RigidBodyType2D BodyType
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			set { SetBodyType_private(value); }
		}

		/// <summary>
		/// The attribute names the IsStatic property as a string, so renaming that property means
		/// changing this string as well.
		/// </summary>
		[VisibleIfNot("IsStatic")]
		public bool FreezeRotation
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			set { SetFreezeRotation_private(value); }
		}

		/// <summary>
		/// Private, yet several VisibleIf attributes below refer to it by name as a string.
		/// </summary>
		bool IsDynamic
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			get { return bodyType == RigidBodyType2D.Dynamic; }
		}

		public bool IsKinematic
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			get { return bodyType == RigidBodyType2D.Kinematic; }
		}

		public bool IsStatic
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			get { return bodyType == RigidBodyType2D.Static; }
		}

		/// <summary>
		/// Whether the simulation is moving the body. Setting it false stops the body (no linear or
		/// angular velocity), which lets the simulation put it to sleep; setting it true does nothing.
		/// </summary>
		public bool IsAwake
		{
			// Asks the native body on every read; nothing is cached.
			get { return RigidBody2D_IsAwake((this as INativeReference).Self); }
			set
			{
				if (!value)
				{
					// Each reset goes through the public setter, so each one is a separate native
					// call.
					LinearVelocity = new Vector2();
					AngularVelocity = 0f;
				}
			}
		}

		/// <summary>
		/// The local transform a holder saved for the body, to put it back to.
		/// </summary>
		public Vector3 SavedLocalPosition { get; set; }
		public Quaternion SavedLocalRotation { get; set; }
		public Vector3 SavedLocalScale { get; set; }

		/// <summary>
		/// C# constructor
		/// </summary>
		[MethodImpl(MethodImplOptions.NoInlining)]
		public RigidBody2D()
		{
			// Every later hook (OnCreate, OnStart, OnUpdate, Dispose) uses the self handle set
			// here. ConstructNative is virtual, so a subclass override runs at this point, before
			// that subclass's own constructor body.
			ConstructNative();
		}

		/// <summary>
		/// Follows the component's status: an active body is simulated, an inactive one is not.
		/// </summary>
		[MethodImpl(MethodImplOptions.NoInlining)]
		protected override void OnCreate()
		{
			// Paired with the removal in OnDestroy.
			OnStatusChanged += RigidBody2D_OnStatusChanged;
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		protected override void OnDestroy()
		{
			// Removed before disposing, so that a later status change no longer reaches the
			// Simulated setter after self has been cleared.
			OnStatusChanged -= RigidBody2D_OnStatusChanged;

			(this as IDisposable).Dispose();
		}

		/// <summary>
		/// The body starts where its game object is, with the colliders of that game object
		/// attached.
		/// </summary>
		[MethodImpl(MethodImplOptions.NoInlining)]
		public override void OnStart()
		{
			// The pose is set before the colliders are attached.
			SetPositionAndRotationFromGameObject();
			if (GameObject != null)
			{
				// Only colliders on this same game object are attached; child objects are not
				// searched.
				foreach (Collider2D collider in GameObject.GetComponents<Collider2D>())
				{
					// Passes the collider's native handle, not the managed object.
					AttachCollider((collider as INativeReference).Self);
				}
			}
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public override void OnStop()
		{
			// Clears every collider on the native body, including any attached through
			// AttachCollider outside OnStart.
			ClearAttachedColliders();
		}

		/// <summary>
		/// A body the simulation moves (dynamic or kinematic, and awake) carries its game object
		/// along: the game object takes the body's position (keeping its own depth) and its
		/// rotation about Z. A sleeping body hasn't moved.
		/// </summary>
		[MethodImpl(MethodImplOptions.NoInlining)]
		public override void OnUpdate()
		{
			// Static bodies and bodies that are not awake leave the game object untouched. The
			// awake check is a native call made every frame.
			if (IsStatic || GameObject == null || !RigidBody2D_IsAwake((this as INativeReference).Self))
			{
				return;
			}
			Vector2 position = new Vector2();
			// TempAllocator supplies pinned memory for the native call to write into. The result
			// is read back through handle.Target before the using block disposes it.
			using (TempAllocator @__position_tempalloc = new TempAllocator(position))
			{
				RigidBody2D_GetPosition_private((this as INativeReference).Self, @__position_tempalloc.handle.AddrOfPinnedObject());
				position = (Vector2)@__position_tempalloc.handle.Target;
			}
			float rotation = RigidBody2D_GetRotation_private((this as INativeReference).Self);
			// Only X and Y come from the body, and Z keeps the object's current depth. Example: a
			// body at (3, -1) with the object at (0, 0, 5) gives (3, -1, 5).
			GameObject.WorldPosition = new Vector3(position.X, position.Y, GameObject.WorldPosition.Z);
			// The rotation is rebuilt about the Z axis only, so any X or Y tilt on the object is
			// replaced each frame.
			GameObject.WorldRotation = new Quaternion(new Vector3(0, 0, 1), new Angle(rotation));
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public void SetPosition( Vector2 pos )
		{
			SetPosition_private(pos);
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public void SetRotation( Angle angle )
		{
			// Converts degrees to radians by dividing by 180/π ≈ 57.2958. Example: 90° / 57.2958 ≈
			// 1.5708.
			SetRotation_private(angle.Degrees / (180f / (float)Math.PI));
		}

		/// <summary>
		/// The body's position is the game object's X and Y; its rotation is the game object's
		/// rotation about Z.
		/// </summary>
		[MethodImpl(MethodImplOptions.NoInlining)]
		void SetPositionAndRotationFromGameObject()
		{
			// Without a game object the body keeps whatever pose it already had.
			if (GameObject == null)
			{
				return;
			}
			Vector3 position = GameObject.WorldPosition;
			Quaternion rotation = GameObject.WorldRotation;
			SetPosition(new Vector2(position.X, position.Y));
			// Extracts the rotation about Z in radians from the quaternion. Example: 90° about Z
			// has W = Z ≈ 0.7071 and X = Y = 0, giving Atan2(2·0.5, 1 − 2·0.5) = Atan2(1, 0) =
			// π/2.
			SetRotation_private((float)Math.Atan2(2 * (rotation.W * rotation.Z + rotation.X * rotation.Y), 1 - 2 * (rotation.Y * rotation.Y + rotation.Z * rotation.Z)));
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		private void RigidBody2D_OnStatusChanged( object sender, StatusChangedArgs e )
		{
			// Ignores status changes that leave the active flag as it was.
			if (e.ActiveChanged)
			{
				Simulated = e.IsActive;
			}
		}
	}

	// Handle
	public partial class RigidBody2D : Component, IDisposable, INativeReference
	{
		/// <summary>
		/// The raw handle is excluded from templates.
		/// </summary>
		[TemplateIgnore( true )]
		IntPtr self;

		[TemplateIgnore( true )]
		IntPtr INativeReference.Self
		{
			[MethodImpl( MethodImplOptions.NoInlining )]
			get { return self; }
		}

		/// <summary>
		/// Subscribers run from Dispose2 only on the disposing path, and before the handle is
		/// closed.
		/// </summary>
		protected event System.Action Disposing
		{
			[MethodImpl( MethodImplOptions.NoInlining )]
			add { disposingHandler += value; }

			[MethodImpl( MethodImplOptions.NoInlining )]
			remove { disposingHandler -= value; }
		}

		System.Action disposingHandler;
		/// <summary>
		/// True when this wrapper owns the native body and must destroy it. When false, CloseHandle
		/// only clears self.
		/// </summary>
		bool autoDestroy;

		/// <summary>
		/// Assigns a previously constructed native object to this wrapper.
		/// </summary>
		[MethodImpl( MethodImplOptions.NoInlining )]
		protected void InitSelf( IntPtr _self, bool autoDestroy = true )
		{
			// autoDestroy decides whether CloseHandle later calls RigidBody2D_Destruct on this
			// handle.
			self = _self;
			this.autoDestroy = autoDestroy;
		}

		[MethodImpl( MethodImplOptions.NoInlining )]
		void CloseHandle()
		{
			// A zero handle is skipped, so closing twice never destroys the native body twice.
			if (self != IntPtr.Zero)
			{
				if (autoDestroy)
				{
					RigidBody2D_Destruct(self);
				}
				// Cleared whether or not it was destroyed. Any native call made afterwards passes
				// IntPtr.Zero.
				self = IntPtr.Zero;
			}
		}

		[MethodImpl( MethodImplOptions.NoInlining )]
		void IDisposable.Dispose()
		{
			// The explicit interface call and the public Dispose share one path.
			Dispose();
		}

		[MethodImpl( MethodImplOptions.NoInlining )]
		public void Dispose()
		{
			Dispose2(true);
		}

		/// <summary>
		/// Set once by Dispose2; later calls do nothing.
		/// </summary>
		bool disposed = false;

		[MethodImpl( MethodImplOptions.NoInlining )]
		protected virtual void Dispose2( bool disposing )
		{
			if (!disposed)
			{
				// Handlers run before CloseHandle, so they can still use self.
				if (disposing && disposingHandler != null)
				{
					disposingHandler();
				}
				// The handle is closed on both paths, disposing or not.
				CloseHandle();
				disposed = true;
			}
		}

		[MethodImpl( MethodImplOptions.NoInlining )]
		protected virtual void ConstructNative()
		{
			// Uses the default autoDestroy of true, so this wrapper owns the body it creates.
			InitSelf(RigidBody2D_Construct());
		}
	}

	// Property related code
	public partial class RigidBody2D : Component, IDisposable, INativeReference
	{
		[MethodImpl(MethodImplOptions.NoInlining)]
		protected void SetBodyType_private(RigidBodyType2D value)
		{
			// The cache is updated before the native call, so both the Is* checks and the native
			// body see the new type.
			bodyType = value;
			RigidBody2D_SetBodyType_private((this as INativeReference).Self, value);
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		protected void SetFreezeRotation_private(bool value)
		{
			isFreezedRotation = value;
			RigidBody2D_SetFreezeRotation_private((this as INativeReference).Self, value);
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		protected void SetPosition_private(Vector2 newPos)
		{
			// Holds a copy of newPos at a fixed address only for the duration of the native call.
			using (TempAllocator @__newPos_tempalloc = new TempAllocator(newPos))
				RigidBody2D_SetPosition_private((this as INativeReference).Self, @__newPos_tempalloc.handle.AddrOfPinnedObject());
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		protected void SetRotation_private(float value)
		{
			RigidBody2D_SetRotation_private((this as INativeReference).Self, value);
		}
	}

	// Function
	public partial class RigidBody2D : Component, IDisposable, INativeReference
	{
		[MethodImpl(MethodImplOptions.NoInlining)]
		public void AddForce(Vector2 force, ForceMode2D mode)
		{
			using (TempAllocator @__force_tempalloc = new TempAllocator(force))
				RigidBody2D_AddForce((this as INativeReference).Self, @__force_tempalloc.handle.AddrOfPinnedObject(), mode);
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public void AddForceAtPosition(Vector2 force, Vector2 position, ForceMode2D mode)
		{
			// The two nested allocators keep both buffers valid until the native call returns.
			using (TempAllocator @__force_tempalloc = new TempAllocator(force))
			using (TempAllocator @__position_tempalloc = new TempAllocator(position))
				RigidBody2D_AddForceAtPosition((this as INativeReference).Self, @__force_tempalloc.handle.AddrOfPinnedObject(), @__position_tempalloc.handle.AddrOfPinnedObject(), mode);
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public void AddTorque(float torque, ForceMode2D mode)
		{
			// Torque is a scalar, so no buffer is needed.
			RigidBody2D_AddTorque((this as INativeReference).Self, torque, mode);
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public void AttachCollider(IntPtr collider)
		{
			// No managed list of attached colliders is kept; the native body holds the only
			// record.
			RigidBody2D_AttachCollider((this as INativeReference).Self, collider);
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public void DetachCollider(IntPtr collider)
		{
			RigidBody2D_DetachCollider((this as INativeReference).Self, collider);
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public void ClearAttachedColliders()
		{
			RigidBody2D_ClearAttachedColliders((this as INativeReference).Self);
		}
	}

	// Property
	public partial class RigidBody2D : Component, IDisposable, INativeReference
	{
		/// <summary>
		/// Also set by RigidBody2D_OnStatusChanged whenever the component's active flag changes.
		/// </summary>
		public bool Simulated
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			set { RigidBody2D_SetSimulated((this as INativeReference).Self, value); }
		}

		public bool SleepingAllowed
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			set { RigidBody2D_SetSleepingAllowed((this as INativeReference).Self, value); }
		}

		[VisibleIf("IsDynamic")]
		public float LinearDrag
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			set { RigidBody2D_SetLinearDrag((this as INativeReference).Self, value); }
		}

		[VisibleIf("IsDynamic")]
		public float AngularDrag
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			set { RigidBody2D_SetAngularDrag((this as INativeReference).Self, value); }
		}

		[ComponentModel.Browsable( false )]
		[TemplateIgnore( true )]
		public Vector2 LinearVelocity
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			get { Vector2 ret; unsafe { RigidBody2D_GetLinearVelocity((this as INativeReference).Self, (IntPtr)(&ret)); } return ret; }
			[MethodImpl(MethodImplOptions.NoInlining)]
			set
			{
				// Setting goes through a pinned buffer because value is passed by address.
				using (TempAllocator @__value_tempalloc = new TempAllocator(value))
					RigidBody2D_SetLinearVelocity((this as INativeReference).Self, @__value_tempalloc.handle.AddrOfPinnedObject());
			}
		}

		[ComponentModel.Browsable( false )]
		[TemplateIgnore( true )]
		public float AngularVelocity
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			set { RigidBody2D_SetAngularVelocity((this as INativeReference).Self, value); }
		}

		[VisibleIfNot("IsStatic")]
		public CollisionDetectionMode2D CollisionDetectionMode
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			set { RigidBody2D_SetCollisionDetectionMode((this as INativeReference).Self, value); }
		}

		[VisibleIf("IsDynamic")]
		public float GravityScale
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			set { RigidBody2D_SetGravityScale((this as INativeReference).Self, value); }
		}

		[VisibleIf("IsDynamic")]
		public Vector2 ContinuousForce
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			set
			{
				// Same buffer pattern as LinearVelocity, so the vector is valid only during the
				// call.
				using (TempAllocator @__value_tempalloc = new TempAllocator(value))
					RigidBody2D_SetContinuousForce((this as INativeReference).Self, @__value_tempalloc.handle.AddrOfPinnedObject());
			}
		}

		/// <summary>
		/// Read-only and fetched from the native body on each access, like Mass.
		/// </summary>
		public float Inertia
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			get { return RigidBody2D_GetInertia((this as INativeReference).Self); }
		}

		public float Mass
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			get { return RigidBody2D_GetMass((this as INativeReference).Self); }
		}
	}
}
