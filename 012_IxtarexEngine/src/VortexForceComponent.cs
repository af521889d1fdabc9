/*
 * Exposes a native vortex particle force as a scene node component whose float, int and bool
 * settings live entirely on the native side. ConstructNative stores the native handle, and each
 * property getter and setter passes that handle to a matching exported C function, so the managed
 * object keeps no copy of any setting. A second write path, SetFastValue, takes a numeric token
 * and level, maps them through a static table to a small index, and routes the boxed value to the
 * matching property setter. Values set through either path reach the same native functions.
 */
using System;
using static glitch.collada.ps;

namespace Ixtarex.Engine
{
    [Component("Graphics/Particles/VortexForce", false)]
    [KeepInHeadlessMode(false)]
    public class VortexForceComponent : SceneNodeComponent, Ixtarex.Aspects.IFastAccess
    {
        /// <summary>
        /// Stores the native handle in CachedPointer. Every setter below passes that handle, so a setter
        /// only reaches this component's native vortex after this has run.
        /// </summary>
        protected override void ConstructNative()
        {
            CachedPointer = VortexForceComponent_Construct();
        }

        /// <summary>
        /// Neither accessor caches anything. A get always calls into native code, so a read right
        /// after a set returns whatever the native side now holds for this handle.
        /// </summary>
        public float AxialDrop
        {
            get { return VortexForceComponent_GetAxialDrop(CachedPointer); }
            set
            {
                VortexForceComponent_SetAxialDrop(CachedPointer, value);
            }
        }

        /// <summary>
        /// The range, falloff and damping of the axial drop are separate native values. This setter
        /// calls only its own export and leaves AxialDrop and the other two unchanged.
        /// </summary>
        public float AxialDropRange
        {
            get { return VortexForceComponent_GetAxialDropRange(CachedPointer); }
            set
            {
                VortexForceComponent_SetAxialDropRange(CachedPointer, value);
            }
        }

        public float AxialDropFalloff
        {
            get { return VortexForceComponent_GetAxialDropFalloff(CachedPointer); }
            set
            {
                VortexForceComponent_SetAxialDropFalloff(CachedPointer, value);
            }
        }

        /// <summary>
        /// Same get/set pass-through as AxialDrop. No clamping or validation happens here, so
        /// negative or NaN floats go to native code unchanged.
        /// </summary>
        public float AxialDropDamping
        {
            get { return VortexForceComponent_GetAxialDropDamping(CachedPointer); }
            set
            {
                VortexForceComponent_SetAxialDropDamping(CachedPointer, value);
            }
        }

        /// <summary>
        /// The orbital speed group follows the same layout as the axial drop group: a base value
        /// plus range, falloff and damping, each backed by its own native getter and setter pair.
        /// </summary>
        public float OrbitalSpeed
        {
            get { return VortexForceComponent_GetOrbitalSpeed(CachedPointer); }
            set
            {
                VortexForceComponent_SetOrbitalSpeed(CachedPointer, value);
            }
        }

        public float OrbitalSpeedRange
        {
            get { return VortexForceComponent_GetOrbitalSpeedRange(CachedPointer); }
            set
            {
                VortexForceComponent_SetOrbitalSpeedRange(CachedPointer, value);
            }
        }

        /// <summary>
        /// Each of these accessors crosses into native code, so reading several settings in a row
        /// makes one interop call per read.
        /// </summary>
        public float OrbitalSpeedFalloff
        {
            get { return VortexForceComponent_GetOrbitalSpeedFalloff(CachedPointer); }
            set
            {
                VortexForceComponent_SetOrbitalSpeedFalloff(CachedPointer, value);
            }
        }

        public float OrbitalSpeedDamping
        {
            get { return VortexForceComponent_GetOrbitalSpeedDamping(CachedPointer); }
            set
            {
                VortexForceComponent_SetOrbitalSpeedDamping(CachedPointer, value);
            }
        }

        /// <summary>
        /// The orbital motion group repeats the four-part layout: angular velocity, range, falloff
        /// and damping, each with independent native storage.
        /// </summary>
        public float OrbitalMotionAngularVelocity
        {
            get { return VortexForceComponent_GetOrbitalMotionAngularVelocity(CachedPointer); }
            set
            {
                VortexForceComponent_SetOrbitalMotionAngularVelocity(CachedPointer, value);
            }
        }

        public float OrbitalMotionRange
        {
            get { return VortexForceComponent_GetOrbitalMotionRange(CachedPointer); }
            set
            {
                VortexForceComponent_SetOrbitalMotionRange(CachedPointer, value);
            }
        }

        public float OrbitalMotionFalloff
        {
            get { return VortexForceComponent_GetOrbitalMotionFalloff(CachedPointer); }
            set
            {
                VortexForceComponent_SetOrbitalMotionFalloff(CachedPointer, value);
            }
        }

        public float OrbitalMotionDamping
        {
            get { return VortexForceComponent_GetOrbitalMotionDamping(CachedPointer); }
            set
            {
                VortexForceComponent_SetOrbitalMotionDamping(CachedPointer, value);
            }
        }

        /// <summary>
        /// This is a plain int with no check on the C# side. Any value, including negative ones, is
        /// handed to the native setter as is, and what each number selects is decided there.
        /// </summary>
        public int OrbitalMotionType
        {
            get { return VortexForceComponent_GetOrbitalMotionType(CachedPointer); }
            set
            {
                VortexForceComponent_SetOrbitalMotionType(CachedPointer, value);
            }
        }

        /// <summary>
        /// Both bool properties cross the interop boundary as a single byte; see the MarshalAs
        /// attributes on their externs.
        /// </summary>
        public bool Clockwise
        {
            get { return VortexForceComponent_GetClockwise(CachedPointer); }
            set
            {
                VortexForceComponent_SetClockwise(CachedPointer, value);
            }
        }

        /// <summary>
        /// LimitedRange is stored separately from the three Range floats. Setting it here does not
        /// change any of them.
        /// </summary>
        public bool LimitedRange
        {
            get { return VortexForceComponent_GetLimitedRange(CachedPointer); }
            set
            {
                VortexForceComponent_SetLimitedRange(CachedPointer, value);
            }
        }

        /// <summary>
        /// "__Internal" makes the runtime look the symbol up in the running executable itself
        /// rather than in a separately loaded library. No EntryPoint is given, so the C# method
        /// name must match the native export exactly. Cdecl must match how the native side declares
        /// the function, or arguments and the stack are read incorrectly.
        /// </summary>
        [System.Runtime.InteropServices.DllImport("__Internal", CallingConvention = System.Runtime.InteropServices.CallingConvention.Cdecl)]
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        private static extern System.IntPtr VortexForceComponent_Construct();

        /// <summary>
        /// Every extern after Construct takes the native handle as its first argument, and each
        /// getter returns the value for that handle only.
        /// </summary>
        [System.Runtime.InteropServices.DllImport("__Internal", CallingConvention = System.Runtime.InteropServices.CallingConvention.Cdecl)]
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        private static extern float VortexForceComponent_GetAxialDrop(System.IntPtr self);

        /// <summary>
        /// The setters return void, so nothing reports back to managed code whether the native side
        /// accepted or changed the value.
        /// </summary>
        [System.Runtime.InteropServices.DllImport("__Internal", CallingConvention = System.Runtime.InteropServices.CallingConvention.Cdecl)]
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        private static extern void VortexForceComponent_SetAxialDrop(System.IntPtr self, float value);

        [System.Runtime.InteropServices.DllImport("__Internal", CallingConvention = System.Runtime.InteropServices.CallingConvention.Cdecl)]
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        private static extern float VortexForceComponent_GetAxialDropRange(System.IntPtr self);

        [System.Runtime.InteropServices.DllImport("__Internal", CallingConvention = System.Runtime.InteropServices.CallingConvention.Cdecl)]
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        private static extern void VortexForceComponent_SetAxialDropRange(System.IntPtr self, float value);

        [System.Runtime.InteropServices.DllImport("__Internal", CallingConvention = System.Runtime.InteropServices.CallingConvention.Cdecl)]
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        private static extern float VortexForceComponent_GetAxialDropFalloff(System.IntPtr self);

        [System.Runtime.InteropServices.DllImport("__Internal", CallingConvention = System.Runtime.InteropServices.CallingConvention.Cdecl)]
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        private static extern void VortexForceComponent_SetAxialDropFalloff(System.IntPtr self, float value);

        [System.Runtime.InteropServices.DllImport("__Internal", CallingConvention = System.Runtime.InteropServices.CallingConvention.Cdecl)]
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        private static extern float VortexForceComponent_GetAxialDropDamping(System.IntPtr self);

        [System.Runtime.InteropServices.DllImport("__Internal", CallingConvention = System.Runtime.InteropServices.CallingConvention.Cdecl)]
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        private static extern void VortexForceComponent_SetAxialDropDamping(System.IntPtr self, float value);

        [System.Runtime.InteropServices.DllImport("__Internal", CallingConvention = System.Runtime.InteropServices.CallingConvention.Cdecl)]
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        private static extern float VortexForceComponent_GetOrbitalSpeed(System.IntPtr self);

        [System.Runtime.InteropServices.DllImport("__Internal", CallingConvention = System.Runtime.InteropServices.CallingConvention.Cdecl)]
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        private static extern void VortexForceComponent_SetOrbitalSpeed(System.IntPtr self, float value);

        [System.Runtime.InteropServices.DllImport("__Internal", CallingConvention = System.Runtime.InteropServices.CallingConvention.Cdecl)]
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        private static extern float VortexForceComponent_GetOrbitalSpeedRange(System.IntPtr self);

        [System.Runtime.InteropServices.DllImport("__Internal", CallingConvention = System.Runtime.InteropServices.CallingConvention.Cdecl)]
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        private static extern void VortexForceComponent_SetOrbitalSpeedRange(System.IntPtr self, float value);

        [System.Runtime.InteropServices.DllImport("__Internal", CallingConvention = System.Runtime.InteropServices.CallingConvention.Cdecl)]
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        private static extern float VortexForceComponent_GetOrbitalSpeedFalloff(System.IntPtr self);

        [System.Runtime.InteropServices.DllImport("__Internal", CallingConvention = System.Runtime.InteropServices.CallingConvention.Cdecl)]
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        private static extern void VortexForceComponent_SetOrbitalSpeedFalloff(System.IntPtr self, float value);

        [System.Runtime.InteropServices.DllImport("__Internal", CallingConvention = System.Runtime.InteropServices.CallingConvention.Cdecl)]
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        private static extern float VortexForceComponent_GetOrbitalSpeedDamping(System.IntPtr self);

        [System.Runtime.InteropServices.DllImport("__Internal", CallingConvention = System.Runtime.InteropServices.CallingConvention.Cdecl)]
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        private static extern void VortexForceComponent_SetOrbitalSpeedDamping(System.IntPtr self, float value);

        /// <summary>
        /// The angular velocity pair is a plain float like the others. No unit or conversion is
        /// applied on this side.
        /// </summary>
        [System.Runtime.InteropServices.DllImport("__Internal", CallingConvention = System.Runtime.InteropServices.CallingConvention.Cdecl)]
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        private static extern float VortexForceComponent_GetOrbitalMotionAngularVelocity(System.IntPtr self);

        [System.Runtime.InteropServices.DllImport("__Internal", CallingConvention = System.Runtime.InteropServices.CallingConvention.Cdecl)]
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        private static extern void VortexForceComponent_SetOrbitalMotionAngularVelocity(System.IntPtr self, float value);

        [System.Runtime.InteropServices.DllImport("__Internal", CallingConvention = System.Runtime.InteropServices.CallingConvention.Cdecl)]
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        private static extern float VortexForceComponent_GetOrbitalMotionRange(System.IntPtr self);

        [System.Runtime.InteropServices.DllImport("__Internal", CallingConvention = System.Runtime.InteropServices.CallingConvention.Cdecl)]
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        private static extern void VortexForceComponent_SetOrbitalMotionRange(System.IntPtr self, float value);

        [System.Runtime.InteropServices.DllImport("__Internal", CallingConvention = System.Runtime.InteropServices.CallingConvention.Cdecl)]
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        private static extern float VortexForceComponent_GetOrbitalMotionFalloff(System.IntPtr self);

        [System.Runtime.InteropServices.DllImport("__Internal", CallingConvention = System.Runtime.InteropServices.CallingConvention.Cdecl)]
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        private static extern void VortexForceComponent_SetOrbitalMotionFalloff(System.IntPtr self, float value);

        [System.Runtime.InteropServices.DllImport("__Internal", CallingConvention = System.Runtime.InteropServices.CallingConvention.Cdecl)]
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        private static extern float VortexForceComponent_GetOrbitalMotionDamping(System.IntPtr self);

        [System.Runtime.InteropServices.DllImport("__Internal", CallingConvention = System.Runtime.InteropServices.CallingConvention.Cdecl)]
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        private static extern void VortexForceComponent_SetOrbitalMotionDamping(System.IntPtr self, float value);

        /// <summary>
        /// A C# int marshals as a 32-bit integer, so the native getter and setter must use a 32-bit
        /// type for the motion type value.
        /// </summary>
        [System.Runtime.InteropServices.DllImport("__Internal", CallingConvention = System.Runtime.InteropServices.CallingConvention.Cdecl)]
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        private static extern int VortexForceComponent_GetOrbitalMotionType(System.IntPtr self);

        [System.Runtime.InteropServices.DllImport("__Internal", CallingConvention = System.Runtime.InteropServices.CallingConvention.Cdecl)]
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        private static extern void VortexForceComponent_SetOrbitalMotionType(System.IntPtr self, int value);

        /// <summary>
        /// U1 marshals the bool as one byte, with zero meaning false and anything else meaning
        /// true. Default bool marshalling uses a 4-byte Win32 BOOL, which would misread a native
        /// one-byte bool.
        /// </summary>
        [System.Runtime.InteropServices.DllImport("__Internal", CallingConvention = System.Runtime.InteropServices.CallingConvention.Cdecl)]
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        [return: System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.U1)]
        private static extern bool VortexForceComponent_GetClockwise(System.IntPtr self);

        /// <summary>
        /// The parameter carries the same one-byte marshalling as the getter's return, so a write
        /// and a later read use the same width.
        /// </summary>
        [System.Runtime.InteropServices.DllImport("__Internal", CallingConvention = System.Runtime.InteropServices.CallingConvention.Cdecl)]
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        private static extern void VortexForceComponent_SetClockwise(System.IntPtr self, [System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.U1)] bool value);

        [System.Runtime.InteropServices.DllImport("__Internal", CallingConvention = System.Runtime.InteropServices.CallingConvention.Cdecl)]
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        [return: System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.U1)]
        private static extern bool VortexForceComponent_GetLimitedRange(System.IntPtr self);

        /// <summary>
        /// This mirrors the Clockwise externs. Both the return of the getter and the parameter of
        /// the setter must stay U1 for the two sides to agree.
        /// </summary>
        [System.Runtime.InteropServices.DllImport("__Internal", CallingConvention = System.Runtime.InteropServices.CallingConvention.Cdecl)]
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        private static extern void VortexForceComponent_SetLimitedRange(System.IntPtr self, [System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.U1)] bool value);

        /// <summary>
        /// Static and shared by all instances, this table is built once when the type is
        /// initialized. Each key comes from a property name with 0 as the second argument, and each
        /// value is the case index used in SetFastValue. The collection initializer calls Add, so
        /// if two names ever computed equal keys, type initialization would throw.
        /// </summary>
        private static System.Collections.Generic.Dictionary<Ixtarex.Aspects.FastTokenKey, int> __FastAccessMap = new System.Collections.Generic.Dictionary<Ixtarex.Aspects.FastTokenKey, int>
        {
            {Ixtarex.Aspects.FastTokenKey.Compute("AxialDrop", 0), 0},
            {Ixtarex.Aspects.FastTokenKey.Compute("AxialDropRange", 0), 1},
            {Ixtarex.Aspects.FastTokenKey.Compute("AxialDropFalloff", 0), 2},
            {Ixtarex.Aspects.FastTokenKey.Compute("AxialDropDamping", 0), 3},
            {Ixtarex.Aspects.FastTokenKey.Compute("OrbitalSpeed", 0), 4},
            {Ixtarex.Aspects.FastTokenKey.Compute("OrbitalSpeedRange", 0), 5},
            {Ixtarex.Aspects.FastTokenKey.Compute("OrbitalSpeedFalloff", 0), 6},
            {Ixtarex.Aspects.FastTokenKey.Compute("OrbitalSpeedDamping", 0), 7},
            {Ixtarex.Aspects.FastTokenKey.Compute("OrbitalMotionAngularVelocity", 0), 8},
            {Ixtarex.Aspects.FastTokenKey.Compute("OrbitalMotionRange", 0), 9},
            {Ixtarex.Aspects.FastTokenKey.Compute("OrbitalMotionFalloff", 0), 10},
            {Ixtarex.Aspects.FastTokenKey.Compute("OrbitalMotionDamping", 0), 11},
            {Ixtarex.Aspects.FastTokenKey.Compute("OrbitalMotionType", 0), 12},
            {Ixtarex.Aspects.FastTokenKey.Compute("Clockwise", 0), 13},
            {Ixtarex.Aspects.FastTokenKey.Compute("LimitedRange", 0), 14}
        };
        /// <summary>
        /// The value arrives boxed as object. Each case unboxes it to the exact property type
        /// before calling the ordinary setter, so the native write is the same as setting the
        /// property directly.
        /// </summary>
        void Ixtarex.Aspects.IFastAccess.SetFastValue(int token, int level, object value)
        {
            // The dictionary indexer throws KeyNotFoundException when the token and level match no
            // entry. Every entry was built with level 0, so only tokens for the fifteen listed
            // names at that level are found.
            switch (__FastAccessMap[new Ixtarex.Aspects.FastTokenKey(token, level)])
            {
                // Unboxing requires the exact type: a boxed 0.5f works, a boxed double 0.5 or an
                // int 1 throws InvalidCastException, and null throws NullReferenceException.
                case 0:  // AxialDrop
                    this.AxialDrop = (float)(value);
                    break;
                case 1:  // AxialDropRange
                    this.AxialDropRange = (float)(value);
                    break;
                case 2:  // AxialDropFalloff
                    this.AxialDropFalloff = (float)(value);
                    break;
                case 3:  // AxialDropDamping
                    this.AxialDropDamping = (float)(value);
                    break;
                case 4:  // OrbitalSpeed
                    this.OrbitalSpeed = (float)(value);
                    break;
                case 5:  // OrbitalSpeedRange
                    this.OrbitalSpeedRange = (float)(value);
                    break;
                case 6:  // OrbitalSpeedFalloff
                    this.OrbitalSpeedFalloff = (float)(value);
                    break;
                case 7:  // OrbitalSpeedDamping
                    this.OrbitalSpeedDamping = (float)(value);
                    break;
                // The same exact-type rule applies to every float case: the caller must box a
                // float, not a double.
                case 8:  // OrbitalMotionAngularVelocity
                    this.OrbitalMotionAngularVelocity = (float)(value);
                    break;
                case 9:  // OrbitalMotionRange
                    this.OrbitalMotionRange = (float)(value);
                    break;
                case 10:  // OrbitalMotionFalloff
                    this.OrbitalMotionFalloff = (float)(value);
                    break;
                case 11:  // OrbitalMotionDamping
                    this.OrbitalMotionDamping = (float)(value);
                    break;
                // Here the value must be a boxed int. A boxed short, long or float throws
                // InvalidCastException instead of being converted.
                case 12:  // OrbitalMotionType
                    this.OrbitalMotionType = (int)(value);
                    break;
                // A boxed bool is required. A boxed 0 or 1 does not unbox to bool and throws.
                case 13:  // Clockwise
                    this.Clockwise = (bool)(value);
                    break;
                // The map holds exactly the indices 0 to 14, and each has a case, so no lookup
                // that succeeds falls through the switch. Adding a property needs both a map entry
                // and a case with the same index.
                case 14:  // LimitedRange
                    this.LimitedRange = (bool)(value);
                    break;
            }
        }
    }
}
