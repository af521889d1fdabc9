/*
 * Managed wrapper for a native particle system. ConstructNative stores the native object's pointer
 * in CachedPointer, and every property, material query and update call then forwards to a native
 * entry point with that pointer. Update, OnPostUpdate and OnBeforeRender run only while the
 * component is enabled, and each calls NativeManager's CheckInNative before the native call.
 * OnPostUpdate also samples HasParticlesAlive and raises OnStopped when it drops from true to
 * false. Property writes can also arrive by token through SetFastValue, which unboxes the value
 * and calls the matching setter.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Collections;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;
using Ixtarex.Collections;
using Ixtarex.Aspects;

namespace Ixtarex.Engine
{
    /// <summary>
    /// This is registration metadata: a menu path with a true flag, false for KeepInHeadlessMode,
    /// and a required LightManagerComponent system. The code in this class never reads it.
    /// </summary>
    [ComponentAttribute("Graphics/Particles/ParticleSystem", true)]
    [KeepInHeadlessMode(false)]
    [RequiredSystem(typeof(LightManagerComponent))]
	public class ParticleSystemComponent : SceneNodeComponent, IMaterialProvider, IBounded, IFastAccess
	{
        // Setup our class to be bound by C++
        #region InternalCalls

        [DllImport("__Internal", CallingConvention = CallingConvention.Cdecl), MethodImpl(MethodImplOptions.NoInlining)]
		static private extern IntPtr ParticleSystemComponent_Construct();
        /// <summary>
        /// Every native entry point takes the native object pointer as its first argument. Each
        /// property below maps to one Get entry point and, where it is writable, one Set entry
        /// point.
        /// </summary>
        [DllImport("__Internal", CallingConvention = CallingConvention.Cdecl), MethodImpl(MethodImplOptions.NoInlining)]
		static private extern float ParticleSystemComponent_GetBirthRate(IntPtr self);
        [DllImport("__Internal", CallingConvention = CallingConvention.Cdecl), MethodImpl(MethodImplOptions.NoInlining)]
		static private extern void ParticleSystemComponent_SetBirthRate(IntPtr self, float value);
        /// <summary>
        /// The bool return is marshalled as a single byte (U1), not as the default four-byte Win32
        /// BOOL.
        /// </summary>
        [DllImport("__Internal", CallingConvention = CallingConvention.Cdecl), MethodImpl(MethodImplOptions.NoInlining)]
        [return: MarshalAs(UnmanagedType.U1)]
        static private extern bool ParticleSystemComponent_GetBirthEnabled(IntPtr self);
        /// <summary>
        /// The bool argument is also marshalled as one byte, matching the getter.
        /// </summary>
        [DllImport("__Internal", CallingConvention = CallingConvention.Cdecl), MethodImpl(MethodImplOptions.NoInlining)]
        static private extern void ParticleSystemComponent_SetBirthEnabled(IntPtr self, [MarshalAs(UnmanagedType.U1)]bool value);
        [DllImport("__Internal", CallingConvention = CallingConvention.Cdecl), MethodImpl(MethodImplOptions.NoInlining)]
        static private extern uint ParticleSystemComponent_GetMaximumParticles(IntPtr self);
        [DllImport("__Internal", CallingConvention = CallingConvention.Cdecl), MethodImpl(MethodImplOptions.NoInlining)]
        static private extern int ParticleSystemComponent_GetParticlesCount(IntPtr self);
        [DllImport("__Internal", CallingConvention = CallingConvention.Cdecl), MethodImpl(MethodImplOptions.NoInlining)]
        static private extern void ParticleSystemComponent_SetMaximumParticles(IntPtr self, uint value);
        [DllImport("__Internal", CallingConvention = CallingConvention.Cdecl), MethodImpl(MethodImplOptions.NoInlining)]
        static private extern float ParticleSystemComponent_GetLifetime(IntPtr self);
        [DllImport("__Internal", CallingConvention = CallingConvention.Cdecl), MethodImpl(MethodImplOptions.NoInlining)]
        static private extern void ParticleSystemComponent_SetLifetime(IntPtr self, float value);
        [DllImport("__Internal", CallingConvention = CallingConvention.Cdecl), MethodImpl(MethodImplOptions.NoInlining)]
        static private extern float ParticleSystemComponent_GetTimeScale(IntPtr self);
        [DllImport("__Internal", CallingConvention = CallingConvention.Cdecl), MethodImpl(MethodImplOptions.NoInlining)]
        static private extern void ParticleSystemComponent_SetTimeScale(IntPtr self, float value);
        [DllImport("__Internal", CallingConvention = CallingConvention.Cdecl), MethodImpl(MethodImplOptions.NoInlining)]
        static private extern ParticleAnimationSchedule ParticleSystemComponent_GetAnimationSchedule(IntPtr self);
        [DllImport("__Internal", CallingConvention = CallingConvention.Cdecl), MethodImpl(MethodImplOptions.NoInlining)]
        static private extern void ParticleSystemComponent_SetAnimationSchedule(IntPtr self, ParticleAnimationSchedule value);
        [DllImport("__Internal", CallingConvention = CallingConvention.Cdecl), MethodImpl(MethodImplOptions.NoInlining)]
        [return: MarshalAs(UnmanagedType.U1)]
        static private extern bool ParticleSystemComponent_GetHasParticlesAlive(IntPtr self);
        /// <summary>
        /// Materials are read by index: first the count, then one native material pointer per
        /// index, and any of those pointers may be zero.
        /// </summary>
        [DllImport("__Internal", CallingConvention = CallingConvention.Cdecl), MethodImpl(MethodImplOptions.NoInlining)]
        static private extern int ParticleSystemComponent_GetMaterialCount_private(IntPtr self);
        [DllImport("__Internal", CallingConvention = CallingConvention.Cdecl), MethodImpl(MethodImplOptions.NoInlining)]
        static private extern IntPtr ParticleSystemComponent_GetMaterial_private(IntPtr self, int bufferIndex);
        /// <summary>
        /// Takes a raw native handle for the material at bufferIndex, so no managed Material lookup
        /// happens on this path.
        /// </summary>
        [DllImport("__Internal", CallingConvention = CallingConvention.Cdecl), MethodImpl(MethodImplOptions.NoInlining)]
        static private extern void ParticleSystemComponent_SetMaterial_private(IntPtr self, int bufferIndex, IntPtr handle);
        [DllImport("__Internal", CallingConvention = CallingConvention.Cdecl), MethodImpl(MethodImplOptions.NoInlining)]
        static private extern void ParticleSystemComponent_Warmup_private(IntPtr self);
        [DllImport("__Internal", CallingConvention = CallingConvention.Cdecl), MethodImpl(MethodImplOptions.NoInlining)]
        static private extern void ParticleSystemComponent_OnPostUpdate_private(IntPtr self);
        [DllImport("__Internal", CallingConvention = CallingConvention.Cdecl), MethodImpl(MethodImplOptions.NoInlining)]
        static private extern void ParticleSystemComponent_OnBeforeRender_private(IntPtr self);
        [DllImport("__Internal", CallingConvention = CallingConvention.Cdecl), MethodImpl(MethodImplOptions.NoInlining)]
        static private extern void ParticleSystemComponent_Update_private(IntPtr self, float dt);
        [DllImport("__Internal", CallingConvention = CallingConvention.Cdecl), MethodImpl(MethodImplOptions.NoInlining)]
        static private extern void ParticleSystemComponent_Reset_private(IntPtr self);

		#endregion

        #region Materials
        private List<Material> materials;
        /// <summary>
        /// This is a lazy iterator. No native call happens until enumeration starts, and each new
        /// enumeration asks native code for the count again.
        /// </summary>
        public IEnumerable<Material> Materials 
        { 
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
            {                
                // The count is read once per enumeration into a local, so the loop bound is fixed
                // for that pass.
                int count = ParticleSystemComponent_GetMaterialCount_private(CachedPointer);
                for(int i=0; i< count; i++)
                {
                    IntPtr matPtr = IntPtr.Zero;
                    matPtr = ParticleSystemComponent_GetMaterial_private(CachedPointer, i);
                    // Zero pointers are skipped, so fewer items than the count can come back. For
                    // example, a count of 3 with index 1 empty yields two materials. Each non-zero
                    // pointer is mapped to its managed object through NativeManager.Find and cast
                    // to Material.
                    if (matPtr!=IntPtr.Zero)
                        yield return (Material)NativeManager.Instance().Find(matPtr);
                }
            }
        }
        public event EventHandler OnMaterialsChanged;
        [MethodImpl(MethodImplOptions.NoInlining)]
        public void OverrideMaterial(string name, Material material, bool keepOriginalParameters)
        {
        }
        #endregion

        /// <summary>
        /// Advances the native simulation by dt only while enabled. A disabled component drops the
        /// time instead of storing it, so re-enabling does not catch up.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public void Update(float dt)
        {
            if (enabled)
            {
                // CheckInNative is called with this component before the native call, the same
                // order that OnPostUpdate and OnBeforeRender use.
                NativeManager.Instance().CheckInNative(this);
                ParticleSystemComponent_Update_private(CachedPointer, dt);
            }
        }
        /// <summary>
        /// Resets the native system whether or not the component is enabled. It leaves wasAlive
        /// untouched, so OnStopped detection carries on from the last sampled state.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public void Restart()
        {
            ParticleSystemComponent_Reset_private(CachedPointer);
        }

        #region GameObject API
        #region OnCreate

        [MethodImpl(MethodImplOptions.NoInlining)]
        protected override void OnCreate()
        {
            base.OnCreate();           
        }
        #endregion
        [MethodImpl(MethodImplOptions.NoInlining)]
        public override void OnPostUpdate()
        {
            if (enabled)
            {
                NativeManager.Instance().CheckInNative(this);
                // The native post-update runs first, and only then is HasParticlesAlive sampled,
                // so the check sees this frame's result.
                ParticleSystemComponent_OnPostUpdate_private(CachedPointer);
                bool alive = HasParticlesAlive;
                // This is edge detection. For samples true, true, false, false, OnStopped fires
                // once, on the third sample, and it never fires if the system was never seen
                // alive. Because wasAlive changes only while enabled, a drop from alive to not
                // alive that happens while disabled fires on the first enabled post-update. With
                // no subscriber, the null-conditional invoke does nothing.
                if (wasAlive && !alive)
                    OnStopped?.Invoke();
                wasAlive = alive;
            }
        }

        /// <summary>
        /// Alive state from the previous enabled OnPostUpdate. It starts false.
        /// </summary>
        private bool wasAlive;

        /// <summary>
        /// Raised when the last living particle of the system has died.
        /// </summary>
        public event Action OnStopped;

        [MethodImpl(MethodImplOptions.NoInlining)]
        public override void OnBeforeRender(RenderInfo renderInfo)
        {
            // The native pre-render step is skipped while disabled, and the RenderInfo argument is
            // not passed to native code.
            if (enabled)
            {
                NativeManager.Instance().CheckInNative(this);
                ParticleSystemComponent_OnBeforeRender_private(CachedPointer);
            }
        }        
        #endregion

        #region Refrector API
        [MethodImpl(MethodImplOptions.NoInlining)]
        protected override void ConstructNative()
        {
            // Every native call in this class passes CachedPointer, so this must run before any of
            // them.
            this.CachedPointer = ParticleSystemComponent_Construct();
        }
        /// <summary>
        /// These protected wrappers call native code directly, without the enabled check or the
        /// CheckInNative step that Update, OnPostUpdate and OnBeforeRender perform.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        protected void SetMaterial_private(int bufferIndex, IntPtr handle)
        {
            ParticleSystemComponent_SetMaterial_private(CachedPointer, bufferIndex, handle);
        }
        [MethodImpl(MethodImplOptions.NoInlining)]
        protected void Warmup_private()
        {
            ParticleSystemComponent_Warmup_private(CachedPointer);
        }
        [MethodImpl(MethodImplOptions.NoInlining)]
        protected void OnPostUpdate_private()
        {
            ParticleSystemComponent_OnPostUpdate_private(CachedPointer);
        }
        [MethodImpl(MethodImplOptions.NoInlining)]
        protected void OnBeforeRender_private()
        {
            ParticleSystemComponent_OnBeforeRender_private(CachedPointer);
        }
        [MethodImpl(MethodImplOptions.NoInlining)]
        protected void Update_private(float dt)
        {
            ParticleSystemComponent_Update_private(CachedPointer, dt);
        }
        [MethodImpl(MethodImplOptions.NoInlining)]
        protected void Reset_private()
        {
            ParticleSystemComponent_Reset_private(CachedPointer);
        }
        #endregion        
        
        #region Properties
        /// <summary>
        /// These accessors read and write the native object on every call. No value is cached on
        /// the managed side, so reads reflect native changes at once.
        /// </summary>
        public float BirthRate
        {
            get { return ParticleSystemComponent_GetBirthRate(CachedPointer); }
            [MethodImpl(MethodImplOptions.NoInlining)]
            set
            {
                ParticleSystemComponent_SetBirthRate(CachedPointer, value);
            }
        }

        public bool BirthEnabled
        {
            get { return ParticleSystemComponent_GetBirthEnabled(CachedPointer); }
            [MethodImpl(MethodImplOptions.NoInlining)]
            set
            {
                ParticleSystemComponent_SetBirthEnabled(CachedPointer, value);
            }
        }

        public uint MaximumParticles
        {
            get { return ParticleSystemComponent_GetMaximumParticles(CachedPointer); }
            [MethodImpl(MethodImplOptions.NoInlining)]
            set
            {
                ParticleSystemComponent_SetMaximumParticles(CachedPointer, value);
            }
        }

        /// <summary>
        /// A read-only live count shown to property browsers. It is a signed int, while
        /// MaximumParticles is a uint.
        /// </summary>
        [Browsable(true)]
        public int ParticlesCount
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
            {
                return ParticleSystemComponent_GetParticlesCount(CachedPointer);
            }
        }

        public float Lifetime
        {
            get { return ParticleSystemComponent_GetLifetime(CachedPointer); }
            [MethodImpl(MethodImplOptions.NoInlining)]
            set
            {
                ParticleSystemComponent_SetLifetime(CachedPointer, value);
            }
        }

        public float TimeScale
        {
            get { return ParticleSystemComponent_GetTimeScale(CachedPointer); }
            [MethodImpl(MethodImplOptions.NoInlining)]
            set
            {
                ParticleSystemComponent_SetTimeScale(CachedPointer, value);
            }
        }

        public ParticleAnimationSchedule AnimationSchedule
        {
            get { return ParticleSystemComponent_GetAnimationSchedule(CachedPointer); }
            [MethodImpl(MethodImplOptions.NoInlining)]
            set
            {
                ParticleSystemComponent_SetAnimationSchedule(CachedPointer, value);
            }
        }

        /// <summary>
        /// OnPostUpdate queries this on each enabled frame to decide whether to raise OnStopped.
        /// </summary>
        public bool HasParticlesAlive
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
            {
                return ParticleSystemComponent_GetHasParticlesAlive(CachedPointer);
            }
        }
        #endregion

        #region FastAccess

        /// <summary>
        /// Tokens 0 to 6 follow the property order here. SetFastValue switches on these numbers, so
        /// renumbering an entry means changing its case too.
        /// </summary>
        private static Dictionary<FastTokenKey, int> __FastAccessMap = new Dictionary<FastTokenKey, int> { {
        new FastTokenKey(typeof(ParticleSystemComponent).GetSafeProperty("BirthRate"), typeof(float)), 0 }, {
        new FastTokenKey(typeof(ParticleSystemComponent).GetSafeProperty("BirthEnabled"), typeof(bool)), 1 }, {
        new FastTokenKey(typeof(ParticleSystemComponent).GetSafeProperty("MaximumParticles"), typeof(uint)), 2 }, {
        new FastTokenKey(typeof(ParticleSystemComponent).GetSafeProperty("ParticlesCount"), typeof(int)), 3 }, {
        new FastTokenKey(typeof(ParticleSystemComponent).GetSafeProperty("Lifetime"), typeof(float)), 4 }, {
        new FastTokenKey(typeof(ParticleSystemComponent).GetSafeProperty("TimeScale"), typeof(float)), 5 }, {
        new FastTokenKey(typeof(ParticleSystemComponent).GetSafeProperty("AnimationSchedule"), typeof(Ixtarex.Engine.ParticleAnimationSchedule)), 6 }, };

        [MethodImpl(MethodImplOptions.NoInlining)]
        void IFastAccess.SetFastValue(int token, int level, object value)
        {
            // Token 3 (ParticlesCount) has no case because that property has no setter, so it
            // reaches the default branch and goes to the base class.
            switch (token)
            {
                case 0:
                    // Each cast unboxes, so the boxed type must match exactly. A boxed double for
                    // BirthRate or a boxed int for MaximumParticles throws InvalidCastException.
                    this.BirthRate = (float)value;
                    break;
                case 1:
                    this.BirthEnabled = (bool)value;
                    break;
                case 2:
                    this.MaximumParticles = (uint)value;
                    break;
                case 4:
                    this.Lifetime = (float)value;
                    break;
                case 5:
                    this.TimeScale = (float)value;
                    break;
                case 6:
                    this.AnimationSchedule = (Ixtarex.Engine.ParticleAnimationSchedule)value;
                    break;
                default:
                    // Unlisted tokens are passed to the base SetFastValue.
                    base.SetFastValue(token, level, value);
                    break;
            }
        }

        #endregion
	}
}
