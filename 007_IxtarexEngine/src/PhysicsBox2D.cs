/*
 * Runs a 2D physics world implemented in native code, reached through P/Invoke, and turns its
 * contact reports into per-collider callbacks. Tuning values go out through static setters that
 * pass no world handle, and the instance properties only forward to them, so there is a single
 * native world whose settings any instance can change. Each physics frame, OnPhysicsUpdate calls
 * UpdatePhysics with the frame's delta time. That steps the world according to updateState, then
 * reads the begin-contact list and the end-contact list. DispatchContact sends each contact to
 * both colliders as a trigger or collision event.
 */
using System;
using System.ComponentModel;
using System.Runtime.InteropServices;
using PhysicsBox2D;
using PhysicsBox2D.Script;

namespace Ixtarex.Engine
{
    /// <summary>
    /// A component that represents a Box2D physics world.
    /// </summary>
    [Component("Physics/PhysicsBox2D", false)]
    public class PhysicsBox2D : BasePhysics, ICollisionHandler
    {
        /// <summary>
        /// Holds the mode that UpdatePhysics checks on every step. It can only be written through
        /// PhysicsUpdateState, and it starts at Enabled because that member is the enum's zero
        /// value, so a new component takes full steps.
        /// </summary>
        private UpdateState updateState;
        private int collisionResultMaxCount;

        #region Native functions

        /// <summary>
        /// Sequential layout keeps the eight floats in declaration order, so the native profiler
        /// call can write them through a pointer; the order here must match the native struct field
        /// for field.
        /// </summary>
        [StructLayout(LayoutKind.Sequential)]
        public struct ProfilerData
        {
            public float step, collide, solve, solveInit, solveVelocity, solvePosition, broadphase, solveTOI;
        }

        /// <summary>
        /// Enabled takes a full step, ContactsOnly refreshes contacts without a full step, and
        /// Disabled skips the frame with no events.
        /// </summary>
        public enum UpdateState
        {
            Enabled,
            Disabled,
            ContactsOnly
        }

        /// <summary>
        /// Every import uses "__Internal", which Mono resolves against symbols linked into the
        /// running executable, and Cdecl, which must match the native exports. Gravity is passed as
        /// a pointer to a pinned Vector2 rather than by value.
        /// </summary>
        [DllImport("__Internal", CallingConvention = CallingConvention.Cdecl)]
        private static extern void PhysicsBox2D_SetGravity(IntPtr gravity);
        [DllImport("__Internal", CallingConvention = CallingConvention.Cdecl)]
        private static extern void PhysicsBox2D_GetGravity(IntPtr ret);
        [DllImport("__Internal", CallingConvention = CallingConvention.Cdecl)]
        private static extern void PhysicsBox2D_SetVelocityIterations(int iterations);
        [DllImport("__Internal", CallingConvention = CallingConvention.Cdecl)]
        private static extern int PhysicsBox2D_GetVelocityIterations();
        [DllImport("__Internal", CallingConvention = CallingConvention.Cdecl)]
        private static extern void PhysicsBox2D_SetPositionIterations(int iterations);
        [DllImport("__Internal", CallingConvention = CallingConvention.Cdecl)]
        private static extern int PhysicsBox2D_GetPositionIterations();
        [DllImport("__Internal", CallingConvention = CallingConvention.Cdecl)]
        private static extern void PhysicsBox2D_SetLinearSlop(float value);
        [DllImport("__Internal", CallingConvention = CallingConvention.Cdecl)]
        private static extern float PhysicsBox2D_GetLinearSlop();
        [DllImport("__Internal", CallingConvention = CallingConvention.Cdecl)]
        private static extern void PhysicsBox2D_SetAngularSlop(float value);
        [DllImport("__Internal", CallingConvention = CallingConvention.Cdecl)]
        private static extern float PhysicsBox2D_GetAngularSlop();
        [DllImport("__Internal", CallingConvention = CallingConvention.Cdecl)]
        private static extern void PhysicsBox2D_SetVelocityThreshold(float value);
        [DllImport("__Internal", CallingConvention = CallingConvention.Cdecl)]
        private static extern float PhysicsBox2D_GetVelocityThreshold();
        [DllImport("__Internal", CallingConvention = CallingConvention.Cdecl)]
        private static extern void PhysicsBox2D_SetMaxLinearCorrection(float value);
        [DllImport("__Internal", CallingConvention = CallingConvention.Cdecl)]
        private static extern float PhysicsBox2D_GetMaxLinearCorrection();
        [DllImport("__Internal", CallingConvention = CallingConvention.Cdecl)]
        private static extern void PhysicsBox2D_SetMaxAngularCorrection(float value);
        [DllImport("__Internal", CallingConvention = CallingConvention.Cdecl)]
        private static extern float PhysicsBox2D_GetMaxAngularCorrection();
        [DllImport("__Internal", CallingConvention = CallingConvention.Cdecl)]
        private static extern void PhysicsBox2D_SetBaumgarteScale(float value);
        [DllImport("__Internal", CallingConvention = CallingConvention.Cdecl)]
        private static extern float PhysicsBox2D_GetBaumgarteScale();
        [DllImport("__Internal", CallingConvention = CallingConvention.Cdecl)]
        private static extern void PhysicsBox2D_SetBaumgarteTimeOfImpactScale(float value);
        [DllImport("__Internal", CallingConvention = CallingConvention.Cdecl)]
        private static extern float PhysicsBox2D_GetBaumgarteTimeOfImpactScale();
        [DllImport("__Internal", CallingConvention = CallingConvention.Cdecl)]
        private static extern void PhysicsBox2D_SetTimeToSleep(float value);
        [DllImport("__Internal", CallingConvention = CallingConvention.Cdecl)]
        private static extern float PhysicsBox2D_GetTimeToSleep();
        [DllImport("__Internal", CallingConvention = CallingConvention.Cdecl)]
        private static extern void PhysicsBox2D_SetLinearSleepTolerance(float value);
        [DllImport("__Internal", CallingConvention = CallingConvention.Cdecl)]
        private static extern float PhysicsBox2D_GetLinearSleepTolerance();
        [DllImport("__Internal", CallingConvention = CallingConvention.Cdecl)]
        private static extern void PhysicsBox2D_SetAngularSleepTolerance(float value);
        [DllImport("__Internal", CallingConvention = CallingConvention.Cdecl)]
        private static extern float PhysicsBox2D_GetAngularSleepTolerance();
        [DllImport("__Internal", CallingConvention = CallingConvention.Cdecl)]
        private static extern void PhysicsBox2D_SetPhysicsWorldScale(float value);
        [DllImport("__Internal", CallingConvention = CallingConvention.Cdecl)]
        private static extern float PhysicsBox2D_GetPhysicsWorldScale();
        [DllImport("__Internal", CallingConvention = CallingConvention.Cdecl)]
        private static extern void PhysicsBox2D_SetAllowSleeping([MarshalAs(UnmanagedType.U1)] bool flag);
        [DllImport("__Internal", CallingConvention = CallingConvention.Cdecl)]
        [return: MarshalAs(UnmanagedType.U1)]
        private static extern bool PhysicsBox2D_GetAllowSleeping();

        /// <summary>
        /// The full step advances by dt seconds, while the contacts-only call takes no time
        /// argument.
        /// </summary>
        [DllImport("__Internal", CallingConvention = CallingConvention.Cdecl)]
        private static extern void PhysicsBox2D_Update(float dt);
        [DllImport("__Internal", CallingConvention = CallingConvention.Cdecl)]
        private static extern void PhysicsBox2D_UpdateContactsOnly();

        /// <summary>
        /// Begin and end contacts each come as a count plus indexed reads, where index 0 to count-1
        /// writes one ContactData2D at ret.
        /// </summary>
        [DllImport("__Internal", CallingConvention = CallingConvention.Cdecl)]
        private static extern int PhysicsBox2D_GetContactsBeginCount();
        [DllImport("__Internal", CallingConvention = CallingConvention.Cdecl)]
        private static extern void PhysicsBox2D_GetContactsBeginData(int idx, IntPtr ret);
        [DllImport("__Internal", CallingConvention = CallingConvention.Cdecl)]
        private static extern int PhysicsBox2D_GetContactsEndCount();
        [DllImport("__Internal", CallingConvention = CallingConvention.Cdecl)]
        private static extern void PhysicsBox2D_GetContactsEndData(int idx, IntPtr ret);

        /// <summary>
        /// Fills a ProfilerData at ret.
        /// </summary>
        [DllImport("__Internal", CallingConvention = CallingConvention.Cdecl)]
        private static extern void PhysicsBox2D_GetProfilerData(IntPtr ret);
        /// <summary>
        /// While collection is on, impulses can be read as a count plus, for each index, a contact
        /// point and a normal impulse written through a pointer.
        /// </summary>
        [DllImport("__Internal", CallingConvention = CallingConvention.Cdecl)]
        private static extern void PhysicsBox2D_SetCollectingActiveImpulses([MarshalAs(UnmanagedType.U1)] bool value);
        [DllImport("__Internal", CallingConvention = CallingConvention.Cdecl)]
        private static extern int PhysicsBox2D_GetActiveImpulseCount();
        [DllImport("__Internal", CallingConvention = CallingConvention.Cdecl)]
        private static extern void PhysicsBox2D_GetActiveImpulseContactPoint(int idx, IntPtr ret);
        [DllImport("__Internal", CallingConvention = CallingConvention.Cdecl)]
        private static extern void PhysicsBox2D_GetActiveImpulseNormalImpulse(int idx, IntPtr ret);

        /// <summary>
        /// Returns whether the segment from p1 to p2 hit anything allowed by layerMask; the three
        /// output pointers receive the hit point, normal and collider.
        /// </summary>
        [DllImport("__Internal", CallingConvention = CallingConvention.Cdecl)]
        [return: MarshalAs(UnmanagedType.U1)]
        private static extern bool PhysicsBox2D_RaycastClosest(IntPtr p1, IntPtr p2, int layerMask, IntPtr o_collisionPointPtr, IntPtr o_collisionNormalPtr, IntPtr o_colliderPtr);
        [DllImport("__Internal", CallingConvention = CallingConvention.Cdecl)]
        [return: MarshalAs(UnmanagedType.U1)]
        private static extern bool PhysicsBox2D_RaycastAny(IntPtr p1, IntPtr p2, int layerMask);
        /// <summary>
        /// Returns an int and fills three parallel output buffers, one each for points, normals and
        /// colliders, with maxCount passed so the native side knows their capacity.
        /// </summary>
        [DllImport("__Internal", CallingConvention = CallingConvention.Cdecl)]
        private static extern int PhysicsBox2D_RaycastAll(IntPtr p1, IntPtr p2, int layerMask, IntPtr o_collisionPoints, IntPtr o_collisionNormals, IntPtr o_colliders, int maxCount);

        /// <summary>
        /// Takes a pointer to a collider and writes into o_colliders, bounded by maxCount,
        /// returning an int.
        /// </summary>
        [DllImport("__Internal", CallingConvention = CallingConvention.Cdecl)]
        private static extern int PhysicsBox2D_CollideWithCollider_private(IntPtr collider, IntPtr o_colliders, int maxCount);

        [DllImport("__Internal", CallingConvention = CallingConvention.Cdecl)]
        [return: MarshalAs(UnmanagedType.U1)]
        private static extern bool PhysicsBox2D_CollideClosestWithCollider_private(IntPtr collider, IntPtr o_collisionPointPtr, IntPtr o_collisionNormalPtr, IntPtr o_colliderPtr);


        /// <summary>
        /// Passes a buffer of masks and its length as a raw pointer; the buffer must stay valid for
        /// the duration of the call.
        /// </summary>
        [DllImport("__Internal", CallingConvention = CallingConvention.Cdecl)]
        private static extern void PhysicsBox2D_SetCollisionMasks_private(IntPtr masks, int count);

        #endregion

        #region Static functions

        /// <summary>
        /// TempAllocator gives a pinned copy of the vector whose address the native call reads. The
        /// using block frees it as soon as the call returns, so the native side must not keep the
        /// pointer.
        /// </summary>
        public static void SetGravity(Vector2 gravity)
        {
            using (TempAllocator @__gravity_tempalloc = new TempAllocator(gravity))
                PhysicsBox2D_SetGravity(@__gravity_tempalloc.handle.AddrOfPinnedObject());
        }
        /// <summary>
        /// These setters forward the value unchanged; nothing on the managed side checks ranges, so
        /// a negative or zero value reaches the native world as given.
        /// </summary>
        public static void SetVelocityIterations(int iterations) { PhysicsBox2D_SetVelocityIterations(iterations); }
        public static void SetPositionIterations(int iterations) { PhysicsBox2D_SetPositionIterations(iterations); }
        public static void SetLinearSlop(float value) { PhysicsBox2D_SetLinearSlop(value); }
        public static void SetAngularSlop(float value) { PhysicsBox2D_SetAngularSlop(value); }
        public static void SetVelocityThreshold(float value) { PhysicsBox2D_SetVelocityThreshold(value); }
        public static void SetMaxLinearCorrection(float value) { PhysicsBox2D_SetMaxLinearCorrection(value); }
        public static void SetMaxAngularCorrection(float value) { PhysicsBox2D_SetMaxAngularCorrection(value); }
        public static void SetBaumgarteScale(float value) { PhysicsBox2D_SetBaumgarteScale(value); }
        public static void SetBaumgarteTimeOfImpactScale(float value) { PhysicsBox2D_SetBaumgarteTimeOfImpactScale(value); }
        public static void SetTimeToSleep(float value) { PhysicsBox2D_SetTimeToSleep(value); }
        public static void SetLinearSleepTolerance(float value) { PhysicsBox2D_SetLinearSleepTolerance(value); }
        public static void SetAngularSleepTolerance(float value) { PhysicsBox2D_SetAngularSleepTolerance(value); }
        public static void SetPhysicsWorldScale(float value) { PhysicsBox2D_SetPhysicsWorldScale(value); }
        public static void SetAllowSleeping(bool flag) { PhysicsBox2D_SetAllowSleeping(flag); }

        /// <summary>
        /// Public statics allow stepping the native world without a component instance;
        /// UpdatePhysics uses these same calls.
        /// </summary>
        public static void Update(float dt) { PhysicsBox2D_Update(dt); }
        public static void UpdateContactsOnly() { PhysicsBox2D_UpdateContactsOnly(); }

        public static void SetCollectingActiveImpulses(bool value) { PhysicsBox2D_SetCollectingActiveImpulses(value); }

        /// <summary>
        /// The caller owns the masks buffer and must keep it pinned or unmanaged until this
        /// returns.
        /// </summary>
        protected static void SetCollisionMasks_private(IntPtr masks, int count) { PhysicsBox2D_SetCollisionMasks_private(masks, count); }

        #endregion

        #region Instance functions

        /// <summary>
        /// All instance properties are write-only, with no getters, and this one takes effect on
        /// the next UpdatePhysics call.
        /// </summary>
        public UpdateState PhysicsUpdateState { set { updateState = value; } }
        /// <summary>
        /// Each property forwards to a static setter with no world handle, so setting it on any
        /// instance changes the shared native world.
        /// </summary>
        public Vector2 Gravity { set { SetGravity(value); } }
        [Description("The number of iterations of the physics solver when considering objects' velocities.")]
        public int VelocityIterations { set { SetVelocityIterations(value); } }
        [Description("The number of iterations of the physics solver when considering objects' positions.")]
        public int PositionIterations { set { SetPositionIterations(value); } }
        [Description("A small length used as a collision and constraint tolerance. Usually it is chosen to be numerically significant, but visually insignificant.")]
        public float LinearSlop { set { SetLinearSlop(value); } }
        [Description("A small angle used as a collision and constraint tolerance. Usually it is chosen to be numerically significant, but visually insignificant.")]
        public float AngularSlop { set { SetAngularSlop(value); } }
        [Description("Any collision with a relative linear velocity below this threshold will be treated as inelastic.")]
        public float VelocityThreshold { set { SetVelocityThreshold(value); } }
        [Description("The maximum linear position correction used when solving constraints. This helps to prevent overshoot.")]
        public float MaxLinearCorrection { set { SetMaxLinearCorrection(value); } }
        [Description("The maximum angular position correction used when solving constraints. This helps to prevent overshoot.")]
        public float MaxAngularCorrection { set { SetMaxAngularCorrection(value); } }
        [Description("This scale factor controls how fast overlap is resolved. Ideally this would be 1 so that overlap is removed in one time step. However using values close to 1 often lead to overshoot.")]
        public float BaumgarteScale { set { SetBaumgarteScale(value); } }
        [Description("This scale factor controls how fast TOI overlap is resolved. Ideally this would be 1 so that overlap is removed in one time step. However using values close to 1 often lead to overshoot.")]
        public float BaumgarteTimeOfImpactScale { set { SetBaumgarteTimeOfImpactScale(value); } }
        [Description("The time in seconds that a body must be still before it will go to sleep.")]
        public float TimeToSleep { set { SetTimeToSleep(value); } }
        [Description("A rigidbody cannot sleep if its linear velocity is above this tolerance.")]
        public float LinearSleepTolerance { set { SetLinearSleepTolerance(value); } }
        [Description("A rigidbody cannot sleep if its angular velocity is above this tolerance.")]
        public float AngularSleepTolerance { set { SetAngularSleepTolerance(value); } }
        /// <summary>
        /// Unlike its neighbours, this value stays in the managed field and is not sent to the
        /// native side.
        /// </summary>
        public int CollisionResultMaxCount { set { collisionResultMaxCount = value; } }
        [Description("Multiply the physics world's scale, to manipulate the feel and behaviour of the objects. USE IT RESPONSIBLY!")]
        public float PhysicsWorldScale { set { SetPhysicsWorldScale(value); } }
        [Description("Enable/disable sleep.")]
        public bool AllowSleeping { set { SetAllowSleeping(value); } }

        protected override void OnCreate()
        {
        }

        protected override void OnDestroy()
        {
        }

        /// <summary>
        /// One physics step as the update state says (a full step, contacts only, or none), then the
        /// contacts that began and ended in it go to their colliders.
        /// </summary>
        public override void UpdatePhysics(float dt)
        {
            // The step runs before contacts are read, so the begin and end lists reflect the step
            // just taken.
            switch (updateState)
            {
                case UpdateState.Enabled:
                    Update(dt);
                    break;
                case UpdateState.ContactsOnly:
                    UpdateContactsOnly();
                    break;
                // Disabled and any value outside the enum land here; returning skips both dispatch
                // passes, so no trigger or collision callbacks fire that frame.
                default:
                    return;
            }
            // Begins are sent before ends, so if one pair appears in both lists during the same
            // step, its enter callback fires before its exit callback.
            HandleCollisionBegins();
            HandleCollisionEnds();
        }

        /// <summary>
        /// The world calls this once each physics frame: the physics world takes its step over the
        /// frame's time.
        /// </summary>
        public override void OnPhysicsUpdate()
        {
            UpdatePhysics(Time.DeltaTime);
        }

        private void CollisionMatrix_Changed()
        {
        }

        private void HandleCollisionBegins()
        {
            // The count is read once, before the loop; with zero contacts the loop body never
            // runs.
            int count = PhysicsBox2D_GetContactsBeginCount();
            for (int i = 0; i < count; i++)
            {
                // A fresh default ContactData2D is pinned for each contact. The native call writes
                // the contact into it at its address, and the result is read back through the
                // handle's Target. The allocator is released only after dispatch returns.
                using (TempAllocator @__contact_tempalloc = new TempAllocator(new ContactData2D()))
                {
                    PhysicsBox2D_GetContactsBeginData(i, @__contact_tempalloc.handle.AddrOfPinnedObject());
                    DispatchContact((ContactData2D)@__contact_tempalloc.handle.Target, true);
                }
            }
        }

        private void HandleCollisionEnds()
        {
            // Same pattern as HandleCollisionBegins, but it reads the ended-contact list and
            // passes false so that exit callbacks fire.
            int count = PhysicsBox2D_GetContactsEndCount();
            for (int i = 0; i < count; i++)
            {
                using (TempAllocator @__contact_tempalloc = new TempAllocator(new ContactData2D()))
                {
                    PhysicsBox2D_GetContactsEndData(i, @__contact_tempalloc.handle.AddrOfPinnedObject());
                    DispatchContact((ContactData2D)@__contact_tempalloc.handle.Target, false);
                }
            }
        }

        /// <summary>
        /// Each of the two colliders hears of the other: as a trigger event when either of them is
        /// a trigger, else as a collision whose first pair is its own side.
        /// </summary>
        private static void DispatchContact(ContactData2D contact, bool begins)
        {
            CollisionData2D data = new CollisionData2D(contact);
            // When either side has no collider, neither side is notified, not even the one that
            // still exists.
            if (data.collider == null || data.incomingCollider == null)
            {
                return;
            }
            Collider2D collider = data.collider;
            Collider2D incomingCollider = data.incomingCollider;
            // One trigger is enough: if only one collider is a trigger, both still get trigger
            // events, and neither gets a collision event for this contact.
            if (collider.IsTrigger || incomingCollider.IsTrigger)
            {
                if (begins)
                {
                    // Both sides receive the other collider, and the first collider is always
                    // notified before the incoming one.
                    collider.InvokeTriggerEnter2D(incomingCollider);
                    incomingCollider.InvokeTriggerEnter2D(collider);
                }
                else
                {
                    collider.InvokeTriggerExit2D(incomingCollider);
                    incomingCollider.InvokeTriggerExit2D(collider);
                }
                return;
            }
            // A second CollisionData2D is built from the same contact and then swapped, so the
            // incoming collider sees itself as the first component. Keeping two separate objects
            // means neither handler sees the other's view.
            CollisionData2D incomingData = new CollisionData2D(contact);
            incomingData.SwapComponents();
            if (begins)
            {
                // The first collider gets the unswapped data, in which it is the collider, and it
                // is notified before the incoming collider gets its swapped view.
                collider.InvokeCollisionEnter2D(data);
                incomingCollider.InvokeCollisionEnter2D(incomingData);
            }
            else
            {
                collider.InvokeCollisionExit2D(data);
                incomingCollider.InvokeCollisionExit2D(incomingData);
            }
        }

        #endregion
    }
}
