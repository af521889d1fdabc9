/*
 * Wraps two native particle forces, gravity and deflector, as scene-node components. Each class
 * creates its native object in ConstructNative and stores the returned handle in CachedPointer.
 * Each property assignment then goes straight to an exported native setter along with that handle.
 * The properties have setters only, and no C# field keeps the values. The externs use
 * "__Internal", so they are looked up in the running process rather than in a separately loaded
 * library.
 */
using Ixtarex.Aspects;
using System;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;

namespace Ixtarex.Engine
{
    /// <summary>
    /// GravityForce class.
    /// This class is a field that applies a gravity force on the particles it
    /// affects. Usually, this force points to the negative Z axis, but this can
    /// be  configured to use  a gravity center,  where the force  is computed
    /// dynamically from the relative position of the reference nodes (this or
    /// given child)  and that of the  particle system. Because of the use  of scene
    /// nodes,  the following warning must be issue:
    /// @warning   This field is  not  thread safe,  and  should  not be  updated  in  separate
    /// threads.
    /// </summary>
    [KeepInHeadlessMode(false)]
    [Component("Graphics/Particles/GravityForce")]
    public class GravityForceComponent : SceneNodeComponent, IFastAccess
    {
        /// Construct
        [DllImport("__Internal", CallingConvention = CallingConvention.Cdecl)]
        static extern IntPtr GravityForceComponent_Construct();

        /// <summary>
        /// Creates the native object. Every setter below passes CachedPointer, so none of them may
        /// run before this.
        /// </summary>
        protected override void ConstructNative()
        {
            // Stores the handle the native constructor returns. The class keeps no other state, so
            // this handle is the only link to the native gravity object.
            CachedPointer = GravityForceComponent_Construct();
        }

        /// <summary>
        /// The EntryPoint is given explicitly, so renaming the C# method would keep the native
        /// binding. Cdecl must match how the native function was exported.
        /// </summary>
        [DllImport("__Internal", EntryPoint = "GravityForceComponent_GetStrength", CallingConvention = CallingConvention.Cdecl)]
        private static extern float GravityForceComponent_GetStrength(IntPtr self);

        /// <summary>
        /// Takes the handle first and the new value second, the same layout as every setter in this
        /// file.
        /// </summary>
        [DllImport("__Internal", EntryPoint = "GravityForceComponent_SetStrength", CallingConvention = CallingConvention.Cdecl)]
        private static extern void GravityForceComponent_SetStrength(IntPtr self, float value);

        /// <summary>
        /// Assigning calls the native setter at once with the current handle. With no getter, code
        /// that reads Strength does not compile.
        /// </summary>
        public float Strength { set { GravityForceComponent_SetStrength(CachedPointer, value); } }

        /// <summary>
        /// Same binding pattern as Strength, for the decay value.
        /// </summary>
        [DllImport("__Internal", EntryPoint = "GravityForceComponent_GetDecay", CallingConvention = CallingConvention.Cdecl)]
        private static extern float GravityForceComponent_GetDecay(IntPtr self);

        /// <summary>
        /// Native setter used by the Decay property below.
        /// </summary>
        [DllImport("__Internal", EntryPoint = "GravityForceComponent_SetDecay", CallingConvention = CallingConvention.Cdecl)]
        private static extern void GravityForceComponent_SetDecay(IntPtr self, float value);

        /// <summary>
        /// Write-only like Strength. Each assignment is forwarded immediately, with nothing cached
        /// on the C# side.
        /// </summary>
        public float Decay { set { GravityForceComponent_SetDecay(CachedPointer, value); } }

        /// <summary>
        /// The enum return marshals as its underlying integer, so E_GRAVITY_TYPE values on both
        /// sides must use the same numbering.
        /// </summary>
        [DllImport("__Internal", EntryPoint = "GravityForceComponent_GetType", CallingConvention = CallingConvention.Cdecl)]
        private static extern glitch.collada.ps.E_GRAVITY_TYPE GravityForceComponent_GetType(IntPtr self);

        /// <summary>
        /// Passes the enum by value as its underlying integer.
        /// </summary>
        [DllImport("__Internal", EntryPoint = "GravityForceComponent_SetType", CallingConvention = CallingConvention.Cdecl)]
        private static extern void GravityForceComponent_SetType(IntPtr self, glitch.collada.ps.E_GRAVITY_TYPE value);

        /// <summary>
        /// Write-only. It selects the gravity mode by forwarding the enum to the native setter.
        /// </summary>
        public glitch.collada.ps.E_GRAVITY_TYPE Type { set { GravityForceComponent_SetType(CachedPointer, value); } }
    }

    /// <summary>
    /// Uses the same wrapper pattern as GravityForceComponent, with seven float properties
    /// forwarded to DeflectorForceComponent_Set natives.
    /// </summary>
    [KeepInHeadlessMode(false)]
    [Component("Graphics/Particles/DeflectorForce")]
    public class DeflectorForceComponent : SceneNodeComponent, IFastAccess
    {
        /// <summary>
        /// No EntryPoint is given, so the C# method name itself is the native symbol looked up.
        /// </summary>
        [DllImport("__Internal", CallingConvention = CallingConvention.Cdecl)]
        static extern IntPtr DeflectorForceComponent_Construct();

        /// <summary>
        /// Every deflector setter passes CachedPointer, so this must run before any of them.
        /// </summary>
        protected override void ConstructNative()
        {
            // Keeps the native deflector handle that all seven properties pass.
            CachedPointer = DeflectorForceComponent_Construct();
        }

        /// <summary>
        /// The getter and setter pairs below follow one pattern: a float value and the handle as
        /// the first argument.
        /// </summary>
        [DllImport("__Internal", EntryPoint = "DeflectorForceComponent_GetBounce", CallingConvention = CallingConvention.Cdecl)]
        private static extern float DeflectorForceComponent_GetBounce(IntPtr self);

        /// <summary>
        /// Native setter behind the Bounce property.
        /// </summary>
        [DllImport("__Internal", EntryPoint = "DeflectorForceComponent_SetBounce", CallingConvention = CallingConvention.Cdecl)]
        private static extern void DeflectorForceComponent_SetBounce(IntPtr self, float value);

        /// <summary>
        /// Write-only, forwarded at once to the native deflector.
        /// </summary>
        public float Bounce { set { DeflectorForceComponent_SetBounce(CachedPointer, value); } }

        /// <summary>
        /// Same pattern, for the variation value.
        /// </summary>
        [DllImport("__Internal", EntryPoint = "DeflectorForceComponent_GetVariation", CallingConvention = CallingConvention.Cdecl)]
        private static extern float DeflectorForceComponent_GetVariation(IntPtr self);

        /// <summary>
        /// Native setter behind Variation.
        /// </summary>
        [DllImport("__Internal", EntryPoint = "DeflectorForceComponent_SetVariation", CallingConvention = CallingConvention.Cdecl)]
        private static extern void DeflectorForceComponent_SetVariation(IntPtr self, float value);

        /// <summary>
        /// Write-only, forwarded with the current handle.
        /// </summary>
        public float Variation { set { DeflectorForceComponent_SetVariation(CachedPointer, value); } }

        /// <summary>
        /// Same pattern, for the chaos value.
        /// </summary>
        [DllImport("__Internal", EntryPoint = "DeflectorForceComponent_GetChaos", CallingConvention = CallingConvention.Cdecl)]
        private static extern float DeflectorForceComponent_GetChaos(IntPtr self);

        /// <summary>
        /// Native setter behind Chaos.
        /// </summary>
        [DllImport("__Internal", EntryPoint = "DeflectorForceComponent_SetChaos", CallingConvention = CallingConvention.Cdecl)]
        private static extern void DeflectorForceComponent_SetChaos(IntPtr self, float value);

        /// <summary>
        /// Write-only, forwarded with the current handle.
        /// </summary>
        public float Chaos { set { DeflectorForceComponent_SetChaos(CachedPointer, value); } }

        /// <summary>
        /// Same pattern, for the friction value.
        /// </summary>
        [DllImport("__Internal", EntryPoint = "DeflectorForceComponent_GetFriction", CallingConvention = CallingConvention.Cdecl)]
        private static extern float DeflectorForceComponent_GetFriction(IntPtr self);

        /// <summary>
        /// Native setter behind Friction.
        /// </summary>
        [DllImport("__Internal", EntryPoint = "DeflectorForceComponent_SetFriction", CallingConvention = CallingConvention.Cdecl)]
        private static extern void DeflectorForceComponent_SetFriction(IntPtr self, float value);

        /// <summary>
        /// Write-only, forwarded with the current handle.
        /// </summary>
        public float Friction { set { DeflectorForceComponent_SetFriction(CachedPointer, value); } }

        /// <summary>
        /// Same pattern, for the inherit-velocity value.
        /// </summary>
        [DllImport("__Internal", EntryPoint = "DeflectorForceComponent_GetInheritVelocity", CallingConvention = CallingConvention.Cdecl)]
        private static extern float DeflectorForceComponent_GetInheritVelocity(IntPtr self);

        /// <summary>
        /// Native setter behind InheritVelocity.
        /// </summary>
        [DllImport("__Internal", EntryPoint = "DeflectorForceComponent_SetInheritVelocity", CallingConvention = CallingConvention.Cdecl)]
        private static extern void DeflectorForceComponent_SetInheritVelocity(IntPtr self, float value);

        /// <summary>
        /// Write-only, forwarded with the current handle.
        /// </summary>
        public float InheritVelocity { set { DeflectorForceComponent_SetInheritVelocity(CachedPointer, value); } }

        /// <summary>
        /// Same pattern, for the width value.
        /// </summary>
        [DllImport("__Internal", EntryPoint = "DeflectorForceComponent_GetWidth", CallingConvention = CallingConvention.Cdecl)]
        private static extern float DeflectorForceComponent_GetWidth(IntPtr self);

        /// <summary>
        /// Native setter behind Width.
        /// </summary>
        [DllImport("__Internal", EntryPoint = "DeflectorForceComponent_SetWidth", CallingConvention = CallingConvention.Cdecl)]
        private static extern void DeflectorForceComponent_SetWidth(IntPtr self, float value);

        /// <summary>
        /// Write-only, forwarded with the current handle.
        /// </summary>
        public float Width { set { DeflectorForceComponent_SetWidth(CachedPointer, value); } }

        /// <summary>
        /// Same pattern, for the length value.
        /// </summary>
        [DllImport("__Internal", EntryPoint = "DeflectorForceComponent_GetLength", CallingConvention = CallingConvention.Cdecl)]
        private static extern float DeflectorForceComponent_GetLength(IntPtr self);

        /// <summary>
        /// Native setter behind Length.
        /// </summary>
        [DllImport("__Internal", EntryPoint = "DeflectorForceComponent_SetLength", CallingConvention = CallingConvention.Cdecl)]
        private static extern void DeflectorForceComponent_SetLength(IntPtr self, float value);

        /// <summary>
        /// Write-only, forwarded with the current handle, like the other six deflector properties.
        /// </summary>
        public float Length { set { DeflectorForceComponent_SetLength(CachedPointer, value); } }
    }
}
