/*
 * Base component for anything that applies performance options. On creation it adds itself to the
 * PerformanceOptionSystem found through GameApplication.Instance, and on destruction it removes
 * itself. Its own ApplyPerformanceOption returns false for every setting; derived classes such as
 * GameOptionPerformanceProfileComponent override it to handle the settings they know. It has no
 * fast-access properties, so its switch and token map are empty.
 */
namespace Ixtarex.Engine
{
    using Ixtarex.Aspects;
    using System.Collections.Generic;
    using System.Runtime.CompilerServices;
    
    public partial class PerformanceOptionApplierComponent : Ixtarex.Engine.Component, IPerformanceOptionApplier, Ixtarex.Aspects.IFastAccess
    {
        [System.Runtime.CompilerServices.MethodImplAttribute(MethodImplOptions.NoInlining)]
        void Ixtarex.Aspects.IFastAccess.SetFastValue(int token, int level, object value)
        {
            switch (token)
            {
            }
        }

        private static System.Collections.Generic.Dictionary<Ixtarex.Aspects.FastTokenKey, int> __FastAccessMap;

        private MenuManager MenuManager
        {
            [System.Runtime.CompilerServices.MethodImplAttribute(MethodImplOptions.NoInlining)]
            get;
        }
        
        [System.Runtime.CompilerServices.MethodImplAttribute(MethodImplOptions.NoInlining)]
        protected override void OnCreate()
        {
            // Base setup runs before registration. If the application instance or the system is
            // missing, the null-conditional calls make registration do nothing, without any error.
            base.OnCreate();
            // Registered for the component's whole life; OnDestroy removes it again.
            GameApplication.Instance?.FindSystem<PerformanceOptionSystem>()?.AddApplier(this);
        }
        
        [System.Runtime.CompilerServices.MethodImplAttribute(MethodImplOptions.NoInlining)]
        protected override void OnDestroy()
        {
            // Removal happens before base.OnDestroy, the reverse of OnCreate's order. The same
            // null-conditional lookup applies, so nothing happens when the system cannot be found.
            GameApplication.Instance?.FindSystem<PerformanceOptionSystem>()?.RemoveApplier(this);
            base.OnDestroy();
        }
        
        [System.Runtime.CompilerServices.MethodImplAttribute(MethodImplOptions.NoInlining)]
        static PerformanceOptionApplierComponent()
        {
            __FastAccessMap = new System.Collections.Generic.Dictionary<Ixtarex.Aspects.FastTokenKey, int>(0, new Ixtarex.Aspects.FastTokenKeyEqualityComparer());

        }
        
        [System.Runtime.CompilerServices.MethodImplAttribute(MethodImplOptions.NoInlining)]
        public PerformanceOptionApplierComponent()
        {
        }

        /// <summary>
        /// Applies no option of its own: a derived component overrides this for the settings it
        /// knows, and answers false for the others.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImplAttribute(MethodImplOptions.NoInlining)]
        public virtual bool ApplyPerformanceOption(string setting, object value)
        {
            return false;
        }
    }
}
