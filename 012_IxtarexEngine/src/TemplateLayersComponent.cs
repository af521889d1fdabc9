/*
 * Holds a list of extra template layer names for the game definition, kept in headless mode. Its
 * one list property can be reached through a single fast-access token, which the static
 * constructor registers.
 */
using Ixtarex.Templates;

namespace Ixtarex.Engine
{
    using Ixtarex.Aspects;
    using System.Collections.Generic;
    using System.ComponentModel;
    using System.Runtime.CompilerServices;
    
    [KeepInHeadlessModeAttribute(true)]
    [ComponentAttribute("Game Definition/Template Layers Definition", true)]
    public class TemplateLayersComponent : Ixtarex.Engine.Component, Ixtarex.Aspects.IFastAccess
    {
        [System.Runtime.CompilerServices.MethodImplAttribute(MethodImplOptions.NoInlining)]
        void Ixtarex.Aspects.IFastAccess.SetFastValue(int token, int level, object value)
        {
            switch (token)
            {
                // The cast accepts a List<string> or null. Any other type throws
                // InvalidCastException before the setter runs.
                case 110209137: this.AdditionalLayerNames = ((System.Collections.Generic.List<string>)value); break;
            }
        }
        
        private System.Collections.Generic.List<string> additionalLayerNames;
        
        public System.Collections.Generic.List<string> AdditionalLayerNames
        {
            [System.Runtime.CompilerServices.MethodImplAttribute(MethodImplOptions.NoInlining)]
            set
            {
            }
        }
        
        [System.Runtime.CompilerServices.MethodImplAttribute(MethodImplOptions.NoInlining)]
        static TemplateLayersComponent()
        {
            __FastAccessMap = new System.Collections.Generic.Dictionary<Ixtarex.Aspects.FastTokenKey, int>(0, new Ixtarex.Aspects.FastTokenKeyEqualityComparer());

            // The value equals the key token, matching the case in SetFastValue.
            __FastAccessMap.Add(new Ixtarex.Aspects.FastTokenKey(110209137, "AdditionalLayerNames"), 110209137);

        }
        
        [System.Runtime.CompilerServices.MethodImplAttribute(MethodImplOptions.NoInlining)]
        public TemplateLayersComponent()
        {
        }
        private static System.Collections.Generic.Dictionary<Ixtarex.Aspects.FastTokenKey, int> __FastAccessMap;
    }
}
