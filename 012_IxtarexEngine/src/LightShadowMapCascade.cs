/*
 * Wraps one native shadow-map cascade object that is reached through P/Invoke and held by its raw
 * address. The constructor calls the virtual ConstructNative, which asks the native side to build
 * the cascade and stores the returned address through InitSelf. ComputeMatrices and
 * ApplyRenderPassState forward to the native side with that address as the first argument.
 * Disposal runs Dispose, then Dispose2, then CloseHandle, which raises Disposing, destroys the
 * native object and clears the address so that later closes do nothing. Dispose only acts if the
 * object was initialized with autoDestroy set.
 */
using System;
using System.Runtime.InteropServices;
using Ixtarex.Templates;
namespace Ixtarex.Engine
{
    public class LightShadowMapCascade : IDisposable, INativeReference
    {
        
        
        /// <summary>
        /// Address of the native cascade; IntPtr.Zero means there is no live native object, either
        /// because it was never created or because CloseHandle has already run.
        /// </summary>
        [Ixtarex.Templates.TemplateIgnoreAttribute(true)]
        private global::System.IntPtr self;
        /// <summary>
        /// Backing delegate for the Disposing event. Because += and -= combine delegates, adding
        /// the same handler twice makes it run twice, and one remove takes out only one copy.
        /// </summary>
        private global::System.Action disposingHandler;
        /// <summary>
        /// When false, Dispose leaves the native object alive. ConstructNative sets this to true
        /// through InitSelf's default argument.
        /// </summary>
        private bool autoDestroy;
        /// <summary>
        /// Set only inside CloseHandle. If the native address was zero, CloseHandle does nothing
        /// and this stays false.
        /// </summary>
        private bool disposed;
        /// <summary>
        /// "__Internal" makes the runtime look these entry points up in the running program's own
        /// image rather than in a separate library, and every import uses the Cdecl convention.
        /// </summary>
        [global::System.Runtime.CompilerServices.MethodImpl(global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        [global::System.Runtime.InteropServices.DllImportAttribute("__Internal", EntryPoint = "LightShadowMapCascade_Destruct", CallingConvention = global::System.Runtime.InteropServices.CallingConvention.Cdecl)]
        private static extern void LightShadowMapCascade_Destruct(global::System.IntPtr self);
        
        /// <summary>
        /// Returns the address of the new native cascade, which ConstructNative hands to InitSelf.
        /// </summary>
        [global::System.Runtime.CompilerServices.MethodImpl(global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        [global::System.Runtime.InteropServices.DllImportAttribute("__Internal", EntryPoint = "LightShadowMapCascade_Construct", CallingConvention = global::System.Runtime.InteropServices.CallingConvention.Cdecl)]
        private static extern global::System.IntPtr LightShadowMapCascade_Construct(int index, int cascadeCount, float frustumNear, float frustumFar, int shadowMapWidth, int shadowMapHeight);
        
        /// <summary>
        /// U1 marshals useLISPSM as a single byte instead of the four-byte default for bool. The
        /// light and viewCamera arguments are raw native addresses, passed on unchanged.
        /// </summary>
        [global::System.Runtime.CompilerServices.MethodImpl(global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        [global::System.Runtime.InteropServices.DllImportAttribute("__Internal", EntryPoint = "LightShadowMapCascade_ComputeMatrices", CallingConvention = global::System.Runtime.InteropServices.CallingConvention.Cdecl)]
        private static extern void LightShadowMapCascade_ComputeMatrices(global::System.IntPtr self, global::System.IntPtr light, global::System.IntPtr viewCamera, global::Ixtarex.Engine.ProjectionMethod projection, [global::System.Runtime.InteropServices.MarshalAsAttribute(global::System.Runtime.InteropServices.UnmanagedType.U1)] bool useLISPSM, float constantBias);
        
        [global::System.Runtime.CompilerServices.MethodImpl(global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        [global::System.Runtime.InteropServices.DllImportAttribute("__Internal", EntryPoint = "LightShadowMapCascade_ApplyRenderPassState", CallingConvention = global::System.Runtime.InteropServices.CallingConvention.Cdecl)]
        private static extern void LightShadowMapCascade_ApplyRenderPassState(global::System.IntPtr self, global::System.IntPtr passState);
        
        [global::System.Runtime.CompilerServices.MethodImpl(global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        [global::System.Runtime.InteropServices.DllImportAttribute("__Internal", EntryPoint = "LightShadowMapCascade_GetCasterLightViewMatrix", CallingConvention = global::System.Runtime.InteropServices.CallingConvention.Cdecl)]
        private static extern void LightShadowMapCascade_GetCasterLightViewMatrix(global::System.IntPtr self, global::System.IntPtr ret);
        
        [global::System.Runtime.CompilerServices.MethodImpl(global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        [global::System.Runtime.InteropServices.DllImportAttribute("__Internal", EntryPoint = "LightShadowMapCascade_GetCasterLightProjMatrix", CallingConvention = global::System.Runtime.InteropServices.CallingConvention.Cdecl)]
        private static extern void LightShadowMapCascade_GetCasterLightProjMatrix(global::System.IntPtr self, global::System.IntPtr ret);
        
        [global::System.Runtime.CompilerServices.MethodImpl(global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        [global::System.Runtime.InteropServices.DllImportAttribute("__Internal", EntryPoint = "LightShadowMapCascade_GetReceiverMatrix", CallingConvention = global::System.Runtime.InteropServices.CallingConvention.Cdecl)]
        private static extern void LightShadowMapCascade_GetReceiverMatrix(global::System.IntPtr self, global::System.IntPtr ret);
        
        /// <summary>
        /// The return value is also marshalled as a single byte, so the native function must return
        /// a one-byte bool.
        /// </summary>
        [global::System.Runtime.CompilerServices.MethodImpl(global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        [global::System.Runtime.InteropServices.DllImportAttribute("__Internal", EntryPoint = "LightShadowMapCascade_IsVisible", CallingConvention = global::System.Runtime.InteropServices.CallingConvention.Cdecl)]
        [return: global::System.Runtime.InteropServices.MarshalAsAttribute(global::System.Runtime.InteropServices.UnmanagedType.U1)]
        private static extern bool LightShadowMapCascade_IsVisible(global::System.IntPtr self);
        /// <summary>
        /// Construction goes through the virtual ConstructNative, so a subclass override runs
        /// before that subclass's own constructor body and must not rely on fields that the body
        /// sets.
        /// </summary>
        [global::System.Runtime.CompilerServices.MethodImpl(global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public LightShadowMapCascade(int index, int cascadeCount, float frustumNear, float frustumFar, int shadowMapWidth, int shadowMapHeight)
        {
            ConstructNative(index, cascadeCount, frustumNear, frustumFar, shadowMapWidth, shadowMapHeight);
        }
        
        /// <summary>
        /// Explicit interface implementation, so Self can only be reached through an
        /// INativeReference reference; it returns IntPtr.Zero once the object has been closed.
        /// </summary>
        [Ixtarex.Templates.TemplateIgnoreAttribute(true)]
        global::System.IntPtr Ixtarex.Engine.INativeReference.Self
        {
            [global::System.Runtime.CompilerServices.MethodImpl(global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get { return self; }
        }
        
        /// <summary>
        /// Protected, so only subclasses can subscribe. Handlers run inside CloseHandle while the
        /// native object still exists.
        /// </summary>
        protected event global::System.Action Disposing
        {
            [global::System.Runtime.CompilerServices.MethodImpl(global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            add
            {
                disposingHandler += value;
            }
            [global::System.Runtime.CompilerServices.MethodImpl(global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            remove
            {
                disposingHandler -= value;
            }
        }
        
        /// <summary>
        /// Stores the address as given. Any address already held in self is overwritten without
        /// LightShadowMapCascade_Destruct being called on it.
        /// </summary>
        [global::System.Runtime.CompilerServices.MethodImpl(global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        protected void InitSelf(global::System.IntPtr _self, bool autoDestroy = true)
        {
            self = _self;
            this.autoDestroy = autoDestroy;
        }
        
        [global::System.Runtime.CompilerServices.MethodImpl(global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        private void CloseHandle()
        {
            // The zero check makes a second close a no-op. It also skips the native destroy call
            // when construction produced a zero address.
            if (self != global::System.IntPtr.Zero)
            {
                // The order of these steps matters. Setting disposed first makes a Dispose called
                // from a handler return at once. Handlers then run while self is still valid.
                // After that the native object is destroyed, and the address is cleared last.
                disposed = true;
                disposingHandler?.Invoke();
                LightShadowMapCascade_Destruct(self);
                self = global::System.IntPtr.Zero;
            }
        }
        
        [global::System.Runtime.CompilerServices.MethodImpl(global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        void global::System.IDisposable.Dispose()
        {
            Dispose();
        }
        
        [global::System.Runtime.CompilerServices.MethodImpl(global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public void Dispose()
        {
            // Both conditions must hold. If autoDestroy is false, this call does nothing and the
            // native object stays alive; if the object is already disposed, repeat calls do
            // nothing.
            if (!disposed && autoDestroy)
            {
                Dispose2(true);
                // Runs only after Dispose2 has returned, so the finalizer is suppressed only once
                // the handle has actually been closed.
                global::System.GC.SuppressFinalize(this);
            }
        }
        
        /// <summary>
        /// Overrides should call base.Dispose2, or CloseHandle never runs and the native object is
        /// never destroyed.
        /// </summary>
        [global::System.Runtime.CompilerServices.MethodImpl(global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        protected virtual void Dispose2(bool disposing)
        {
            CloseHandle();
        }
        
        /// <summary>
        /// An override must still end up calling InitSelf, either directly or through
        /// base.ConstructNative, or self stays zero and disposal never reaches the native side.
        /// </summary>
        [global::System.Runtime.CompilerServices.MethodImpl(global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        protected virtual void ConstructNative(int index, int cascadeCount, float frustumNear, float frustumFar, int shadowMapWidth, int shadowMapHeight)
        {
            InitSelf(LightShadowMapCascade_Construct(index, cascadeCount, frustumNear, frustumFar, shadowMapWidth, shadowMapHeight));
        }
        
        /// <summary>
        /// Passes self and every argument to the native side unchanged. The caller supplies the
        /// light and view-camera addresses.
        /// </summary>
        [global::System.Runtime.CompilerServices.MethodImpl(global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public void ComputeMatrices(global::System.IntPtr light, global::System.IntPtr viewCamera, global::Ixtarex.Engine.ProjectionMethod projection, [global::System.Runtime.InteropServices.MarshalAsAttribute(global::System.Runtime.InteropServices.UnmanagedType.U1)] bool useLISPSM, float constantBias)
        {
            LightShadowMapCascade_ComputeMatrices(self, light, viewCamera, projection, useLISPSM, constantBias);
        }
        
        /// <summary>
        /// Forwards the caller's native pass-state address together with this cascade's address.
        /// </summary>
        [global::System.Runtime.CompilerServices.MethodImpl(global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public void ApplyRenderPassState(global::System.IntPtr passState)
        {
            LightShadowMapCascade_ApplyRenderPassState(self, passState);
        }
    }
}
