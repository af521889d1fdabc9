/*
 * Declares tag components for lightmapping. The abstract BaseTagLightmapComponent is a
 * TagComponent that exposes a sequence of MeshComponents. TagLightmapIgnoreComponent is its
 * editor-only concrete form, left out of headless mode.
 */
using System;
using System.Collections.Generic;
using Ixtarex.Engine;
namespace Ixtarex.Engine
{
    public abstract class BaseTagLightmapComponent : TagComponent, Ixtarex.Aspects.IFastAccess
    {
        
        
        
        /// <summary>
        /// Get-only auto-property, so it can only be assigned in a constructor or initializer of
        /// BaseTagLightmapComponent.
        /// </summary>
        public IEnumerable<MeshComponent> MeshComponents
        {
            
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get;
        }
        
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        protected BaseTagLightmapComponent()
        {
        }
        /// <summary>
        /// A static field declared in a base class is shared with all derived classes unless they
        /// declare their own. TagLightmapIgnoreComponent declares its own, which hides this one.
        /// </summary>
        static global::System.Collections.Generic.Dictionary<global::Ixtarex.Aspects.FastTokenKey, int> __FastAccessMap;
        
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        void global::Ixtarex.Aspects.IFastAccess.SetFastValue(int token, int level, System.Object value)
        {
        }
    }
    [ComponentAttribute("Graphics/Lightmap/Tag Lightmap Ignore", false)]
    [KeepInHeadlessModeAttribute(false)]
    [EditorOnlyAttribute]
    public class TagLightmapIgnoreComponent : BaseTagLightmapComponent, Ixtarex.Aspects.IFastAccess
    {
        
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public TagLightmapIgnoreComponent()
        {
        }
        static global::System.Collections.Generic.Dictionary<global::Ixtarex.Aspects.FastTokenKey, int> __FastAccessMap;
        
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        void global::Ixtarex.Aspects.IFastAccess.SetFastValue(int token, int level, System.Object value)
        {
        }
    }
}
