/*
 * Exposes a native wind particle force as a scene node component whose settings are stored only on
 * the native side. ConstructNative stores the native handle, and every property accessor passes
 * that handle to its own exported C function. SetFastValue offers a second write path: it turns a
 * token and level into an index through a static table, unboxes the value and calls the matching
 * property setter.
 */
using System;

namespace Ixtarex.Engine
{
    [Component("Graphics/Particles/WindForce", false)]
    [KeepInHeadlessMode(false)]
    public class WindForceComponent : SceneNodeComponent, Ixtarex.Aspects.IFastAccess
    {
        /// <summary>
        /// Fills CachedPointer, which every setter passes on. Setters only reach this component's native
        /// wind after this has run.
        /// </summary>
        protected override void ConstructNative()
        {
            CachedPointer = WindForceComponent_Construct();
        }

        /// <summary>
        /// No managed copy is kept. Each get is a fresh native call, and values pass through
        /// without clamping.
        /// </summary>
        public float Strength
        {
            get { return WindForceComponent_GetStrength(CachedPointer); }
            set
            {
                WindForceComponent_SetStrength(CachedPointer, value);
            }
        }

        public float Decay
        {
            get { return WindForceComponent_GetDecay(CachedPointer); }
            set
            {
                WindForceComponent_SetDecay(CachedPointer, value);
            }
        }

        /// <summary>
        /// The enum crosses the interop boundary as its underlying integer. No check runs here, so
        /// an integer cast to E_WIND_TYPE outside its named members still reaches native code.
        /// </summary>
        public glitch.collada.ps.E_WIND_TYPE Type
        {
            get { return WindForceComponent_GetType(CachedPointer); }
            set
            {
                WindForceComponent_SetType(CachedPointer, value);
            }
        }

        public float Turbulence
        {
            get { return WindForceComponent_GetTurbulence(CachedPointer); }
            set
            {
                WindForceComponent_SetTurbulence(CachedPointer, value);
            }
        }

        public float Frequency
        {
            get { return WindForceComponent_GetFrequency(CachedPointer); }
            set
            {
                WindForceComponent_SetFrequency(CachedPointer, value);
            }
        }

        public float Scale
        {
            get { return WindForceComponent_GetScale(CachedPointer); }
            set
            {
                WindForceComponent_SetScale(CachedPointer, value);
            }
        }

        /// <summary>
        /// As in the other force components, "__Internal" resolves these symbols in the running
        /// executable. The C# names double as export names, and Cdecl must match the native
        /// declarations.
        /// </summary>
        [System.Runtime.InteropServices.DllImport("__Internal", CallingConvention = System.Runtime.InteropServices.CallingConvention.Cdecl)]
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        private static extern System.IntPtr WindForceComponent_Construct();

        [System.Runtime.InteropServices.DllImport("__Internal", CallingConvention = System.Runtime.InteropServices.CallingConvention.Cdecl)]
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        private static extern float WindForceComponent_GetStrength(System.IntPtr self);

        [System.Runtime.InteropServices.DllImport("__Internal", CallingConvention = System.Runtime.InteropServices.CallingConvention.Cdecl)]
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        private static extern void WindForceComponent_SetStrength(System.IntPtr self, float value);

        [System.Runtime.InteropServices.DllImport("__Internal", CallingConvention = System.Runtime.InteropServices.CallingConvention.Cdecl)]
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        private static extern float WindForceComponent_GetDecay(System.IntPtr self);

        [System.Runtime.InteropServices.DllImport("__Internal", CallingConvention = System.Runtime.InteropServices.CallingConvention.Cdecl)]
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        private static extern void WindForceComponent_SetDecay(System.IntPtr self, float value);

        /// <summary>
        /// The native getter and setter must use an integer of the same size as the enum's
        /// underlying type, or the value is read incorrectly.
        /// </summary>
        [System.Runtime.InteropServices.DllImport("__Internal", CallingConvention = System.Runtime.InteropServices.CallingConvention.Cdecl)]
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        private static extern glitch.collada.ps.E_WIND_TYPE WindForceComponent_GetType(System.IntPtr self);

        [System.Runtime.InteropServices.DllImport("__Internal", CallingConvention = System.Runtime.InteropServices.CallingConvention.Cdecl)]
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        private static extern void WindForceComponent_SetType(System.IntPtr self, glitch.collada.ps.E_WIND_TYPE value);

        [System.Runtime.InteropServices.DllImport("__Internal", CallingConvention = System.Runtime.InteropServices.CallingConvention.Cdecl)]
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        private static extern float WindForceComponent_GetTurbulence(System.IntPtr self);

        [System.Runtime.InteropServices.DllImport("__Internal", CallingConvention = System.Runtime.InteropServices.CallingConvention.Cdecl)]
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        private static extern void WindForceComponent_SetTurbulence(System.IntPtr self, float value);

        [System.Runtime.InteropServices.DllImport("__Internal", CallingConvention = System.Runtime.InteropServices.CallingConvention.Cdecl)]
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        private static extern float WindForceComponent_GetFrequency(System.IntPtr self);

        [System.Runtime.InteropServices.DllImport("__Internal", CallingConvention = System.Runtime.InteropServices.CallingConvention.Cdecl)]
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        private static extern void WindForceComponent_SetFrequency(System.IntPtr self, float value);

        [System.Runtime.InteropServices.DllImport("__Internal", CallingConvention = System.Runtime.InteropServices.CallingConvention.Cdecl)]
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        private static extern float WindForceComponent_GetScale(System.IntPtr self);

        /// <summary>
        /// The setters return nothing, so no native rejection or adjustment of a value is visible
        /// from here.
        /// </summary>
        [System.Runtime.InteropServices.DllImport("__Internal", CallingConvention = System.Runtime.InteropServices.CallingConvention.Cdecl)]
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        private static extern void WindForceComponent_SetScale(System.IntPtr self, float value);

        /// <summary>
        /// Built once per type and shared by all instances, this table maps a key from each
        /// property name at level 0 to a case index. A duplicate key would make type initialization
        /// throw.
        /// </summary>
        private static System.Collections.Generic.Dictionary<Ixtarex.Aspects.FastTokenKey, int> __FastAccessMap = new System.Collections.Generic.Dictionary<Ixtarex.Aspects.FastTokenKey, int>
        {
            {Ixtarex.Aspects.FastTokenKey.Compute("Strength", 0), 0},
            {Ixtarex.Aspects.FastTokenKey.Compute("Decay", 0), 1},
            {Ixtarex.Aspects.FastTokenKey.Compute("Type", 0), 2},
            {Ixtarex.Aspects.FastTokenKey.Compute("Turbulence", 0), 3},
            {Ixtarex.Aspects.FastTokenKey.Compute("Frequency", 0), 4},
            {Ixtarex.Aspects.FastTokenKey.Compute("Scale", 0), 5}
        };
        void Ixtarex.Aspects.IFastAccess.SetFastValue(int token, int level, object value)
        {
            // An unknown token, or any level that does not produce one of these six keys, makes
            // the indexer throw KeyNotFoundException.
            switch (__FastAccessMap[new Ixtarex.Aspects.FastTokenKey(token, level)])
            {
                // Unboxing needs an exact float: a boxed 2.0f works, while a boxed double 2.0
                // throws InvalidCastException and null throws NullReferenceException.
                case 0:  // Strength
                    this.Strength = (float)(value);
                    break;
                case 1:  // Decay
                    this.Decay = (float)(value);
                    break;
                // The boxed value should be an E_WIND_TYPE. A boxed float or string throws
                // InvalidCastException here.
                case 2:  // Type
                    this.Type = (glitch.collada.ps.E_WIND_TYPE)(value);
                    break;
                case 3:  // Turbulence
                    this.Turbulence = (float)(value);
                    break;
                case 4:  // Frequency
                    this.Frequency = (float)(value);
                    break;
                // All six map values have a case. A new property needs a map entry and a case
                // using the same index, or a found key does nothing.
                case 5:  // Scale
                    this.Scale = (float)(value);
                    break;
            }
        }
    }
}
