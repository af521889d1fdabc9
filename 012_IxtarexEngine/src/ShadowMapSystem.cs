/*
 * Declares the component system that owns one shadow map per light. Its attributes make the engine
 * always create it and leave it out of headless mode. It keeps global settings (default
 * resolution, depth format, whether constant bias is baked into the receiver matrix) and a map
 * from each LightComponent to its LightShadowMap. Hooks cover the system's lifetime
 * (OnCreate/OnDestroy), component add and remove, the step before rendering, and a Render call
 * that takes an IRenderPassCreator. A nested static helper, LegacyShadowMapParametersSetter, takes
 * a CascadedLightShadowMap or works with defaults.
 */
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.ComponentModel;
using System.Runtime.CompilerServices;
namespace Ixtarex.Engine
{
    [ComponentSystemAttribute(ComponentSystemCreationMode.Always)]
    [KeepInHeadlessModeAttribute(false)]
    [ComponentAttribute("Graphics/Shadow Map System", true)]
    public class ShadowMapSystem : ComponentSystem, Ixtarex.Aspects.IFastAccess
    {
        
        
        /// <summary>
        /// The settings fields below are written only through setters; none of these properties has
        /// a getter.
        /// </summary>
        int shadowDefaultResolution;
        [CategoryAttribute("Settings")]
        public int ShadowDefaultResolution
        {
            
            [MethodImpl(MethodImplOptions.NoInlining)]
            set
            {
            }
        }
        
        
        DepthFormat shadowFormat;
        
        [CategoryAttribute("Settings")]
        public DepthFormat ShadowFormat
        {
            
            [MethodImpl(MethodImplOptions.NoInlining)]
            set
            {
            }
        }
        
        
        /// <summary>
        /// A public field rather than an event, so any code holding the system can invoke it or
        /// replace it. Assigning it with = instead of += drops every handler already attached.
        /// </summary>
        public System.Action OnShadowSettingChanged;
        bool bakeConstantBiasInReceiverMatrix;

        
        [CategoryAttribute("Settings")]
        public bool BakeConstantBiasInReceiverMatrix
        {
            
            [MethodImpl(MethodImplOptions.NoInlining)]
            set
            {
            }
        }
        
        
        /// <summary>
        /// Keyed by LightComponent, so each light maps to at most one LightShadowMap. The
        /// concurrent dictionary allows access from several threads without an outside lock.
        /// </summary>
        ConcurrentDictionary<LightComponent, LightShadowMap> lightShadowMaps;
        
        [MethodImpl(MethodImplOptions.NoInlining)]
        private void ReleaseResources()
        {
        }
        
        [MethodImpl(MethodImplOptions.NoInlining)]
        private void AddLight(LightComponent light)
        {
        }
        
        [MethodImpl(MethodImplOptions.NoInlining)]
        protected override void OnCreate()
        {
        }
        
        [MethodImpl(MethodImplOptions.NoInlining)]
        protected override void OnDestroy()
        {
        }
        
        /// <summary>
        /// OnComponentAdded and OnComponentRemoved receive each component together with its
        /// ComponentGroup. AddLight takes only a LightComponent, so callers must narrow the
        /// component type first.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        protected override void OnComponentAdded(Component component, ComponentGroup group)
        {
        }
        
        [MethodImpl(MethodImplOptions.NoInlining)]
        protected override void OnComponentRemoved(Component component, ComponentGroup group)
        {
        }
        
        /// <summary>
        /// Public and taking the light that changed, which is the same parameter shape as the
        /// private handler of the same name in LightShadowMap.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public void LightComponent_OnShadowSettingChanged(LightComponent light)
        {
        }
        
        [MethodImpl(MethodImplOptions.NoInlining)]
        public override void OnBeforeRender(RenderInfo renderInfo)
        {
        }
        
        [MethodImpl(MethodImplOptions.NoInlining)]
        public void Render(IRenderPassCreator passCreator)
        {
        }
        
        public ConcurrentDictionary<LightComponent, LightShadowMap> LightShadowMaps
        {
            
            [MethodImpl(MethodImplOptions.NoInlining)]
            get;
        }
        
        
        /// <summary>
        /// Static, so every ShadowMapSystem instance shares the one legacy setter.
        /// </summary>
        static ShadowMapSystem.LegacyShadowMapParametersSetter legacyParametersSetter;
        
        public static ShadowMapSystem.LegacyShadowMapParametersSetter LegacyParametersSetter
        {
            
            [MethodImpl(MethodImplOptions.NoInlining)]
            get;
        }
        
        
        /// <summary>
        /// Holds six IMaterialParameter handles and a RenderTarget named DefaultTarget, all
        /// initialised to null. SetParameters takes a CascadedLightShadowMap, while
        /// SetDefaultParameters needs no shadow map at all.
        /// </summary>
        public class LegacyShadowMapParametersSetter
        {
            
            
            IMaterialParameter ShadowMapSampler = null;
            
            
            
            IMaterialParameter ShadowMapScale = null;
            
            
            
            IMaterialParameter ShadowMapOffsets = null;
            
            
            
            IMaterialParameter ShadowMapViewProj = null;
            
            
            
            IMaterialParameter ShadowMapDir = null;
            
            
            
            IMaterialParameter ShadowColor = null;
            
            
            
            RenderTarget DefaultTarget = null;
            [MethodImpl(MethodImplOptions.NoInlining)]
            public LegacyShadowMapParametersSetter()
            {
            }
            
            [MethodImpl(MethodImplOptions.NoInlining)]
            public void SetParameters(CascadedLightShadowMap shadowMap)
            {
            }
            
            [MethodImpl(MethodImplOptions.NoInlining)]
            public void SetDefaultParameters()
            {
            }
        }
        [MethodImpl(MethodImplOptions.NoInlining)]
        public ShadowMapSystem()
        {
        }
        
        /// <summary>
        /// Private and parameterless, like the public OnShadowSettingChanged field.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private void NotifyShadowSettingChanged()
        {
        }
        static global::System.Collections.Generic.Dictionary<global::Ixtarex.Aspects.FastTokenKey, int> __FastAccessMap;
        
        [MethodImpl(MethodImplOptions.NoInlining)]
        void global::Ixtarex.Aspects.IFastAccess.SetFastValue(int token, int level, System.Object value)
        {
        }
    }
}
