namespace Ixtarex.Engine
{
    using Ixtarex.Aspects;
    using System.Collections.Generic;
    using System.Runtime.CompilerServices;
    
    /// <summary>
    /// IFastAccess is declared again here, so calls through the interface reach this class's own
    /// SetFastValue rather than the base class's. Its private static map is a separate dictionary
    /// from the base one.
    /// </summary>
    [KeepInHeadlessModeAttribute(true)]
    [ComponentAttribute("Game Definition/GameOption Perf Profile", true)]
    public class GameOptionPerformanceProfileComponent : Ixtarex.Engine.PerformanceOptionApplierComponent, Ixtarex.Aspects.IFastAccess
    {
        [System.Runtime.CompilerServices.MethodImplAttribute(MethodImplOptions.NoInlining)]
        void Ixtarex.Aspects.IFastAccess.SetFastValue(int token, int level, object value)
        {
            // No cases, so every token is ignored.
            switch (token)
            {
            }
        }
        
        [System.Runtime.CompilerServices.MethodImplAttribute(MethodImplOptions.NoInlining)]
        static GameOptionPerformanceProfileComponent()
        {
            __FastAccessMap = new System.Collections.Generic.Dictionary<Ixtarex.Aspects.FastTokenKey, int>(0, new Ixtarex.Aspects.FastTokenKeyEqualityComparer());

        }
        
        [System.Runtime.CompilerServices.MethodImplAttribute(MethodImplOptions.NoInlining)]
        public GameOptionPerformanceProfileComponent()
        {
        }
        private static System.Collections.Generic.Dictionary<Ixtarex.Aspects.FastTokenKey, int> __FastAccessMap;
    }
}
