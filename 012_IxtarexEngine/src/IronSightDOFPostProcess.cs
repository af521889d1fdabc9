/*
 * A PostProcessComponent subclass registered under the Graphics/Post Process/IronSightDOF path
 * that holds an intensity and a maximum distance, set through write-only properties.
 */
using System.Collections.Generic;
using Ixtarex.Util;
using Runtime = Ixtarex.Engine;
using Ixtarex.Aspects;
using Ixtarex.Collections;
using Ixtarex.Sequences;
using Ixtarex.Templates;
using Ixtarex.Logs;
using System.CodeDom.Compiler;
using System.ComponentModel;
using System.Runtime.CompilerServices;

namespace Ixtarex.Engine
{
    [Component("Graphics/Post Process/IronSightDOF", false)]
    public class IronSightDOFPostProcess : PostProcessComponent, IFastAccess
    {
        [MethodImpl(MethodImplOptions.NoInlining)]
        protected override void UpdateMaterialParameters(Material material)
        {
        }

        /// <summary>
        /// The setters only store the values; nothing in this class reacts to a change.
        /// </summary>
        public float Intensity { [MethodImpl(MethodImplOptions.NoInlining)] set { intensity = value; } }
        public float MaxDistance { [MethodImpl(MethodImplOptions.NoInlining)] set { maxDistance = value; } }
        float intensity;
        float maxDistance;


        private static Dictionary<FastTokenKey, int> __FastAccessMap;
        [MethodImpl(MethodImplOptions.NoInlining)]
        void IFastAccess.SetFastValue(int token, int level, object value)
        {
        }
    }
}
