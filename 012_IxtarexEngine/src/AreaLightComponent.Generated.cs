/*
 * Declares an area light as a scriptable LightComponent with its own LightIntensity override,
 * write-only Width and Height settings, and an explicit IFastAccess implementation backed by a
 * per-class static token map. Every constructor, accessor and method here is marked NoInlining, so
 * the JIT keeps each one as a separate call.
 */
using Ixtarex.Aspects;
using Ixtarex.Sequences;
using System.Collections.Generic;

namespace Ixtarex.Engine 
{
	[ComponentAttribute("Graphics/Lighting/Area Light", false)]
    [ScriptableAttribute]
    public class AreaLightComponent : LightComponent, IFastAccess
    {
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public AreaLightComponent() { }

        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public AreaLightComponent(System.IntPtr sceneNode) { }

        /// <summary>
        /// An override requires LightIntensity to be virtual, abstract or override in
        /// LightComponent. Only the setter is overridden, so reads still go through the inherited
        /// getter.
        /// </summary>
        [System.ComponentModel.Category("General")]
        public override float LightIntensity
        {
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            set { }
        }

        /// <summary>
        /// Width and Height declare no getter, so they are write-only and reading them from C# does
        /// not compile.
        /// </summary>
        [System.ComponentModel.Category("Area Light")]
        public float Width
        {
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            set { }
        }

        [System.ComponentModel.Category("Area Light")]
        public float Height
        {
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            set { }
        }


        /// <summary>
        /// Static, so one map serves every AreaLightComponent, and it is a separate field from the
        /// same-named maps of other classes.
        /// </summary>
        private static Dictionary<FastTokenKey, int> __FastAccessMap;

        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        void IFastAccess.SetFastValue(int token, int level, object value) {}
    }
}
