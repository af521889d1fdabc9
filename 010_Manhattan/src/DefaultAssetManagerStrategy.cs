/*
 * Provides an asset manager strategy whose lifecycle callbacks all defer to native default
 * behaviour. Each of the six overrides covers initialization, update check or switch to update, in
 * an ok or an error form, and calls a matching internal Default method. That method reads the
 * native handles of this strategy and of the passed context through INativeReference and hands
 * both to an exported native function. A subclass in the same assembly can override a callback and
 * still call the Default method to keep the native behaviour for some cases.
 */
using System;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;

namespace Manhattan
{
    public class DefaultAssetManagerStrategy : AssetManagerStrategy
    {
        #region PInvoke preamble
        /// <summary>
        /// Each default takes the strategy's own native handle first and the context's handle
        /// second, and returns nothing.
        /// </summary>
        [DllImport("__Internal", EntryPoint = "DefaultAssetManagerStrategyAdapter_DefaultOnInitializationOk", CallingConvention = CallingConvention.Cdecl)]
        [MethodImplAttribute(MethodImplOptions.NoInlining)]
        static extern void DefaultAssetManagerStrategyAdapter_DefaultOnInitializationOk(IntPtr self, IntPtr i_context);

        [DllImport("__Internal", EntryPoint = "DefaultAssetManagerStrategyAdapter_DefaultOnInitializationError", CallingConvention = CallingConvention.Cdecl)]
        [MethodImplAttribute(MethodImplOptions.NoInlining)]
        static extern void DefaultAssetManagerStrategyAdapter_DefaultOnInitializationError(IntPtr self, IntPtr i_context);

        [DllImport("__Internal", EntryPoint = "DefaultAssetManagerStrategyAdapter_DefaultOnUpdateCheckOk", CallingConvention = CallingConvention.Cdecl)]
        [MethodImplAttribute(MethodImplOptions.NoInlining)]
        static extern void DefaultAssetManagerStrategyAdapter_DefaultOnUpdateCheckOk(IntPtr self, IntPtr i_context);

        [DllImport("__Internal", EntryPoint = "DefaultAssetManagerStrategyAdapter_DefaultOnUpdateCheckError", CallingConvention = CallingConvention.Cdecl)]
        [MethodImplAttribute(MethodImplOptions.NoInlining)]
        static extern void DefaultAssetManagerStrategyAdapter_DefaultOnUpdateCheckError(IntPtr self, IntPtr i_context);

        [DllImport("__Internal", EntryPoint = "DefaultAssetManagerStrategyAdapter_DefaultOnSwitchedToUpdateOk", CallingConvention = CallingConvention.Cdecl)]
        [MethodImplAttribute(MethodImplOptions.NoInlining)]
        static extern void DefaultAssetManagerStrategyAdapter_DefaultOnSwitchedToUpdateOk(IntPtr self, IntPtr i_context);

        [DllImport("__Internal", EntryPoint = "DefaultAssetManagerStrategyAdapter_DefaultOnSwitchedToUpdateError", CallingConvention = CallingConvention.Cdecl)]
        [MethodImplAttribute(MethodImplOptions.NoInlining)]
        static extern void DefaultAssetManagerStrategyAdapter_DefaultOnSwitchedToUpdateError(IntPtr self, IntPtr i_context);
        #endregion

        /// <summary>
        /// The body is empty, so any native setup comes from the base class's parameterless
        /// constructor.
        /// </summary>
        [MethodImplAttribute(MethodImplOptions.NoInlining)]
        public DefaultAssetManagerStrategy() {}

        /// <summary>
        /// Routing through DefaultOnInitializationOk keeps the native call in one place, shared by
        /// this override and by any subclass that wants the default.
        /// </summary>
        [MethodImplAttribute(MethodImplOptions.NoInlining)]
        public override void OnInitializationOk(InitializedContext i_context)
        {
            DefaultOnInitializationOk(i_context);
        }

        [MethodImplAttribute(MethodImplOptions.NoInlining)]
        public override void OnInitializationError(InitializationErrorContext i_context)
        {
            DefaultOnInitializationError(i_context);
        }

        [MethodImplAttribute(MethodImplOptions.NoInlining)]
        public override void OnUpdateCheckOk(UpdateContext i_context)
        {
            DefaultOnUpdateCheckOk(i_context);
        }

        [MethodImplAttribute(MethodImplOptions.NoInlining)]
        public override void OnUpdateCheckError(UpdateErrorContext i_context)
        {
            DefaultOnUpdateCheckError(i_context);
        }

        [MethodImplAttribute(MethodImplOptions.NoInlining)]
        public override void OnSwitchedToUpdateOk(SwitchedToUpdateContext i_context)
        {
            DefaultOnSwitchedToUpdateOk(i_context);
        }

        /// <summary>
        /// Like the other five overrides, it adds no managed logic before or after the native
        /// default.
        /// </summary>
        [MethodImplAttribute(MethodImplOptions.NoInlining)]
        public override void OnSwitchedToUpdateError(SwitchedToUpdateErrorContext i_context)
        {
            DefaultOnSwitchedToUpdateError(i_context);
        }

        /// <summary>
        /// Wraps an existing native strategy handle, passing it to the base constructor instead of
        /// creating one.
        /// </summary>
        [MethodImplAttribute(MethodImplOptions.NoInlining)]
        public DefaultAssetManagerStrategy(IntPtr _self)
            : base(_self)
        {
        }

        /// <summary>
        /// The casts are needed because Self is implemented explicitly. i_context must not be null,
        /// because reading Self from a null reference throws before the native call is made.
        /// </summary>
        [MethodImplAttribute(MethodImplOptions.NoInlining)]
        internal void DefaultOnInitializationOk(InitializedContext i_context)
        {
            DefaultAssetManagerStrategyAdapter_DefaultOnInitializationOk(((INativeReference)this).Self, ((INativeReference)i_context).Self);
        }

        [MethodImplAttribute(MethodImplOptions.NoInlining)]
        internal void DefaultOnInitializationError(InitializationErrorContext i_context)
        {
            DefaultAssetManagerStrategyAdapter_DefaultOnInitializationError(((INativeReference)this).Self, ((INativeReference)i_context).Self);
        }

        [MethodImplAttribute(MethodImplOptions.NoInlining)]
        internal void DefaultOnUpdateCheckOk(UpdateContext i_context)
        {
            DefaultAssetManagerStrategyAdapter_DefaultOnUpdateCheckOk(((INativeReference)this).Self, ((INativeReference)i_context).Self);
        }

        [MethodImplAttribute(MethodImplOptions.NoInlining)]
        internal void DefaultOnUpdateCheckError(UpdateErrorContext i_context)
        {
            DefaultAssetManagerStrategyAdapter_DefaultOnUpdateCheckError(((INativeReference)this).Self, ((INativeReference)i_context).Self);
        }

        [MethodImplAttribute(MethodImplOptions.NoInlining)]
        internal void DefaultOnSwitchedToUpdateOk(SwitchedToUpdateContext i_context)
        {
            DefaultAssetManagerStrategyAdapter_DefaultOnSwitchedToUpdateOk(((INativeReference)this).Self, ((INativeReference)i_context).Self);
        }

        /// <summary>
        /// Same pattern as the other defaults: both handles are read on the managed side, then
        /// passed unchanged to native code.
        /// </summary>
        [MethodImplAttribute(MethodImplOptions.NoInlining)]
        internal void DefaultOnSwitchedToUpdateError(SwitchedToUpdateErrorContext i_context)
        {
            DefaultAssetManagerStrategyAdapter_DefaultOnSwitchedToUpdateError(((INativeReference)this).Self, ((INativeReference)i_context).Self);
        }
    }
}
