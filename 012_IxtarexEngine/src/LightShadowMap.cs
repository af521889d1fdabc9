/*
 * Declares the per-light shadow map type that a ShadowMapSystem keeps, and one concrete form of
 * it. Each instance is constructed from the owning system and the light it shadows. Subclasses
 * supply three steps: Setup, Render and ReleaseResources. CascadedLightShadowMap is the concrete
 * form, and it pairs a single RenderTarget with an array of LightShadowMapCascade objects.
 */
using System;
using System.Collections.Concurrent;
using System.Runtime.CompilerServices;

namespace Ixtarex.Engine
{
    public abstract class LightShadowMap : IDisposable
    {
        /// <summary>
        /// These two flags are private, so only this class can read them; the Dirty and NeedRefresh
        /// properties give outside code and subclasses setters but no getters.
        /// </summary>
        bool dirty;
        bool needRefresh;
        ShadowMapSystem system;
        LightComponent light;

        /// <summary>
        /// Setup, Render and ReleaseResources are abstract, so every concrete shadow map must
        /// supply all three; Setup and ReleaseResources are protected and so can only be called
        /// from this class hierarchy, while Render is public.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        protected abstract void Setup();

        [MethodImpl(MethodImplOptions.NoInlining)]
        public abstract void Render(IRenderPassCreator passCreator);

        [MethodImpl(MethodImplOptions.NoInlining)]
        protected abstract void ReleaseResources();

        [MethodImpl(MethodImplOptions.NoInlining)]
        public LightShadowMap(ShadowMapSystem system, LightComponent light)
        {
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public void Dispose()
        {
        }
        /// <summary>
        /// Resolution is a get-only auto-property, so it can only be assigned inside a constructor
        /// or initializer of LightShadowMap itself, and never by subclasses or callers.
        /// </summary>
        public int Resolution
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get;
        }

        public bool Dirty
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            set
            {
            }
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private void LightComponent_OnShadowSettingChanged(LightComponent light)
        {
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private void ShadowMapSystem_OnShadowSettingChanged()
        {
        }

        /// <summary>
        /// Update is virtual and CascadedLightShadowMap overrides it, so an override that still
        /// needs the base behaviour must call base.Update itself.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public virtual void Update(RenderInfo renderInfo)
        {
        }
        public bool NeedRefresh
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            set
            {
            }
        }

        public ShadowMapSystem System
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            set
            {
            }
        }

        public LightComponent Light
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            set
            {
            }
        }
    }

    /// <summary>
    /// Shadow map that holds one render target and an array of cascades; its constructor passes the
    /// system and light to the base constructor unchanged.
    /// </summary>
    public class CascadedLightShadowMap : LightShadowMap
    {
        RenderTarget target;
        LightShadowMapCascade[] cascades;

        public CascadedLightShadowMap(ShadowMapSystem system, LightComponent light) : base(system, light)
        {
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        protected override void ReleaseResources()
        {
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        protected override void Setup()
        {
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public override void Update(RenderInfo renderInfo)
        {
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public override void Render(IRenderPassCreator passCreator)
        {
        }

        public RenderTarget Target
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            set
            {
            }
        }

        public LightShadowMapCascade[] Cascades
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            set
            {
            }
        }
    }
}
