/*
 * Applies performance options by writing the public property of the same name on the
 * GameDefinitionComponent attached to its own game object. It registers as an applier through the
 * base class's OnCreate. It declares no fast-access properties, so its switch handles no tokens
 * and its token map stays empty.
 */
namespace Ixtarex.Engine
{
    using Ixtarex.Aspects;
    using System.Collections.Generic;
    using System.Runtime.CompilerServices;
    
    [KeepInHeadlessModeAttribute(true)]
    [ComponentAttribute("Game Definition/GameOption Perf Profile", true)]
    public class GameOptionPerformanceProfileComponent : Ixtarex.Engine.PerformanceOptionApplierComponent, Ixtarex.Aspects.IFastAccess
    {
        [System.Runtime.CompilerServices.MethodImplAttribute(MethodImplOptions.NoInlining)]
        void Ixtarex.Aspects.IFastAccess.SetFastValue(int token, int level, object value)
        {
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

        /// <summary>
        /// An option named after a game option of the game definition it stands on (its frame-rate
        /// limits, its physics rate...) sets that option; the others are left to their own appliers.
        /// </summary>
        public override bool ApplyPerformanceOption(string setting, object value)
        {
            // With no game object or no GameDefinitionComponent, options is null. That makes
            // property null too, and the method returns false.
            var options = GameObject?.GetComponent<GameDefinitionComponent>();
            // The name must match exactly and only public properties are found. "framerateLimit"
            // in lower case, or the internal GlueConfig, finds nothing.
            var property = options?.GetType().GetProperty(setting);
            if (property == null || !property.CanWrite)
                return false;
            // Invariant culture makes "29.97" parse the same way on every locale. A failed
            // conversion throws instead of returning false. For example, ("FramerateLimit", "30")
            // sets 30f and returns true.
            property.SetValue(options, System.Convert.ChangeType(value, property.PropertyType, System.Globalization.CultureInfo.InvariantCulture));
            return true;
        }
        private static System.Collections.Generic.Dictionary<Ixtarex.Aspects.FastTokenKey, int> __FastAccessMap;
    }
}
