/*
 * Declares an editor-only component that carries lightmap settings. Its attributes mark it
 * EditorOnly and keep it out of headless mode. Its properties are grouped under the categories
 * Precompute, Packing and Bake.
 */
using Ixtarex.Engine;
using Ixtarex.Templates;
using System;
using System.Collections.Generic;
using System.ComponentModel;
namespace Ixtarex.Engine
{
    [ComponentAttribute("Graphics/Lightmap/Lightmap Parameters", true)]
    [KeepInHeadlessModeAttribute(false)]
    [EditorOnlyAttribute]
    public class LightmapParametersComponent : Component, Ixtarex.Aspects.IFastAccess
    {
        
        
        
        
        
        /// <summary>
        /// Initial value 0.01, used until the OutputPixelSize setter is called.
        /// </summary>
        float outputPixelSize = 0.01f;
        
        /// <summary>
        /// The category names carry zero-padded numeric prefixes, so a plain string sort keeps the
        /// groups in the order 010, 020, 039.
        /// </summary>
        [CategoryAttribute("010.Precompute")]
        public float OutputPixelSize
        {
            
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            set
            {
            }
        }
        
        
        
        
        
        /// <summary>
        /// Initial value 1, used until the ChartsScale setter is called.
        /// </summary>
        float chartsScale = 1f;
        
        [CategoryAttribute("020.Packing")]
        public float ChartsScale
        {
            
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            set
            {
            }
        }

        /// <summary>
        /// This property has only a setter and no field of its own is shown, unlike the two
        /// properties above.
        /// </summary>
        [CategoryAttribute("039.Bake")]
        public Ixtarex.Engine.Color TransparencyColor
        {
            
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            set
            {
            }
        }
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public LightmapParametersComponent()
        {
        }
        /// <summary>
        /// Static, so every LightmapParametersComponent instance shares the one map from
        /// FastTokenKey to int.
        /// </summary>
        static global::System.Collections.Generic.Dictionary<global::Ixtarex.Aspects.FastTokenKey, int> __FastAccessMap;
        
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        void global::Ixtarex.Aspects.IFastAccess.SetFastValue(int token, int level, System.Object value)
        {
        }
    }
}
