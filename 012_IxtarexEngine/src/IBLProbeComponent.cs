/*
 * Base for IBL probe volumes. It holds the probe's environment map texture and the settings it is
 * generated from, and while active it registers with the nearest EnvironmentComponent in its
 * parent chain. Changing the panorama path, env map path or supersampling order calls LoadEnvMap.
 * The supersampling order also calls GenerateEnvMap, which subclasses can override. The probe owns
 * its EnvMap texture and disposes it when it is replaced or the probe is disposed.
 */
using System.ComponentModel;
using System.Runtime.CompilerServices;
using Ixtarex.Aspects;
using Ixtarex.Util;

namespace Ixtarex.Engine
{
    #region Base class

    public abstract partial class IBLProbeComponent : VolumeComponent, System.IDisposable, IFastAccess
    {
        /// <summary>
        /// Owned by the probe; the EnvMap setter and Dispose both dispose it.
        /// </summary>
        Texture envMap;
        protected string envMapPath;
        int envMapSize;
        int envMapSupersamplingOrder;
        string panoramaPath;
        GameObject envGameObject;
        
        float m_MinimizeFixupHeight;

        #region Lifecycle

        [MethodImpl(MethodImplOptions.NoInlining)]
        public void Dispose()
        {
            // Nulled after disposing, so a second Dispose does nothing.
            if (envMap != default(Texture))
            {
                envMap.Dispose();
                envMap = null;
            }
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public override void OnActivate()
        {
            // The EnvironmentComponent found in the parent chain receives the probe; without one,
            // the probe stays unregistered.
            var environmentComponent = GameObject.GetComponentInParent<EnvironmentComponent>();
            if (environmentComponent != null) {
                environmentComponent.AddProbe(this);
            }
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public override void OnDeactivate()
        {
            // Looked up again here instead of remembered from OnActivate, so removal goes to
            // whichever environment is the parent now.
            var environmentComponent = GameObject.GetComponentInParent<EnvironmentComponent>();
            if (environmentComponent != null) {
                environmentComponent.RemoveProbe(this);
            }
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public void LoadEnvMap()
        {
        }

        /// <summary>
        /// Renders the probe's cube map from PanoramaPath or EnvGameObject at EnvMapSize. That
        /// is the renderer's work, which this program does not hold, so it leaves EnvMap as it
        /// is.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        protected virtual void GenerateEnvMap()
        {
        }

        /// <summary>
        /// The point of interest that the IBL manager hands to every registered probe; its
        /// position is the probe centre when maps are blended.
        /// </summary>
        [Browsable(false)]
        public GameObject POI { get; set; }

        #endregion

        [Browsable(false)]
        public Texture EnvMap {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get { return envMap; }
            [MethodImpl(MethodImplOptions.NoInlining)]
            set
            {
                // The old texture is disposed before the new one is stored, so a caller must not
                // keep using a texture it has replaced. Assigning null just frees the current one.
                if (envMap != default(Texture)) {
                    envMap.Dispose();
                }
                envMap = value;
            }
        }

        /// <summary>
        /// Always false; the EnabledIf attributes below name this property.
        /// </summary>
        bool False {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get { return false; }

        }

        [EnabledIf("False")]
        [FileName("DDS Cube Map", "*.dds")]
        public string EnvMapPath {
            [MethodImpl(MethodImplOptions.NoInlining)]
            set
            {
                        envMapPath = value;
                        LoadEnvMap();
            }
        }

        [EnabledIf("False")]
        public Color EnvMapAverageColor {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get { return default(Color); }
            [MethodImpl(MethodImplOptions.NoInlining)]
            set { }
        }

        /// <summary>
        /// Only stored; setting the size neither loads nor generates a map.
        /// </summary>
        [Category("Generation")]
        public int EnvMapSize {
            [MethodImpl(MethodImplOptions.NoInlining)]
            set { envMapSize = value; }
        }

        [Category("Generation")]
        public int EnvMapSupersamplingOrder {
            [MethodImpl(MethodImplOptions.NoInlining)]
            set
            {
                // Loading runs before generating, so a subclass's GenerateEnvMap runs after the
                // load step.
                envMapSupersamplingOrder = value;
                LoadEnvMap();
                GenerateEnvMap();
            }
        }

        [Category("Generation")]
        [FileName("Equirectangular Panorama", "*.dds;*.exr")]
        public string PanoramaPath {
            [MethodImpl(MethodImplOptions.NoInlining)]
            set
            {
                panoramaPath = value;
                LoadEnvMap();
            }
        }

        [Category("Generation")]
        public GameObject EnvGameObject
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            set
            {
                       // Only stored; no load or generation is started.
                       envGameObject = value;
            }
        }

        /// <summary>
        /// Hidden from the property grid, and any assigned value is discarded.
        /// </summary>
        [Browsable(false)]
        public override float TransitionLength {
            [MethodImpl(MethodImplOptions.NoInlining)]
            set { }
        }

     
        // Component Code
        [MethodImpl(MethodImplOptions.NoInlining)]
        protected IBLProbeComponent() { }

        /// <summary>
        /// No token has a case, so every call leaves the probe unchanged.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        void IFastAccess.SetFastValue(int token, int level, object value)
        {
            switch(token)
            {
            }
        }
    }
    #endregion
}
