/*
 * Component for cutscene roles, marked scriptable. It has no properties of its own, so its
 * fast-access switch handles no tokens and its token map stays empty.
 */
namespace Ixtarex.Engine
{
    using Ixtarex.Aspects;
    using Ixtarex.Sequences;
    using System.Collections.Generic;
    using System.Runtime.CompilerServices;
    
    [Ixtarex.Sequences.ScriptableAttribute]
    [ComponentAttribute("Animation/Cutscene/Role", false)]
    public class RoleComponent : Ixtarex.Engine.Component, Ixtarex.Aspects.IFastAccess
    {
        [System.Runtime.CompilerServices.MethodImplAttribute(MethodImplOptions.NoInlining)]
        void Ixtarex.Aspects.IFastAccess.SetFastValue(int token, int level, object value)
        {
            // With no cases, any token and value are accepted and dropped, and no cast is
            // attempted.
            switch (token)
            {
            }
        }
        
        [System.Runtime.CompilerServices.MethodImplAttribute(MethodImplOptions.NoInlining)]
        static RoleComponent()
        {
            __FastAccessMap = new System.Collections.Generic.Dictionary<Ixtarex.Aspects.FastTokenKey, int>(0, new Ixtarex.Aspects.FastTokenKeyEqualityComparer());

        }
        
        [System.Runtime.CompilerServices.MethodImplAttribute(MethodImplOptions.NoInlining)]
        public RoleComponent()
        {
        }
        private static System.Collections.Generic.Dictionary<Ixtarex.Aspects.FastTokenKey, int> __FastAccessMap;
    }
}
