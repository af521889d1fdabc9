/*
 * Overrides box-projection constants on mesh materials for one probe. Changes to
 * EnableBoxProjection, ProxyBox, Probe or GameObjects, activation changes and data changes on the
 * proxy volume only mark the component dirty. OnUpdate then runs Apply once. Apply writes
 * g_ProxyBoxFactors, g_WorldToProxyBox and maxMipLevel either to every object under the owner that
 * has a MeshComponent or, when GameObjects is set, to the first material of each MeshComponent
 * under those objects. With projection off, it writes unit factors and the identity matrix.
 */
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Runtime.CompilerServices;
using Ixtarex.Aspects;
using Ixtarex.Util;

namespace Ixtarex.Engine
{
    /// <summary>
    /// There can only be one manual override component enabled at a time
    /// </summary>
    [KeepInHeadlessMode(false)]
    [Component("Graphics/Lighting/IBL Manual Override", false)]
    public class IBLManualOverrideComponent : Component, System.IDisposable, IFastAccess
    {
        #region Main box projection settings

        /// <summary>
        /// Switched off by Apply when no proxy box is set.
        /// </summary>
        bool enableBoxProjection;
        [Category("Box Projection")]
        public bool EnableBoxProjection {
            [MethodImpl(MethodImplOptions.NoInlining)]
            set {
                     enableBoxProjection = value;
                this.dirty = true;
            }
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public void Dispose()
        {
            // Drops the DataChanged subscription taken in the ProxyBox setter, so the volume no
            // longer marks this component dirty.
            if (proxyBox != null) {
                proxyBox.DataChanged -= ProxyBoxChanged;
            }
            this.probe = null;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        void ProxyBoxChanged(object sender, System.EventArgs e)
        {
            this.dirty = true;
        }

        VolumeComponent proxyBox;
        
        [Category("Box Projection")]
        public VolumeComponent ProxyBox {
            [MethodImpl(MethodImplOptions.NoInlining)]
            set {
                // Moves the DataChanged subscription to the new volume. The assignment marks
                // the component dirty, and so does any later change to the volume.
                if (proxyBox != null) {
                    proxyBox.DataChanged -= ProxyBoxChanged;
                }

                proxyBox = value;
                this.dirty = true;

                if (proxyBox != null) {
                    proxyBox.DataChanged += ProxyBoxChanged;
                }
            }
        }
        #endregion

        #region Override per probe per object data
        IBLProbeComponent probe;
        public IBLProbeComponent Probe {
            [MethodImpl(MethodImplOptions.NoInlining)]
            set {
                    probe = value;
                this.dirty = true;
            }
        }

        /// <summary>
        /// null means every object under the owner that has a MeshComponent.
        /// </summary>
        List<GameObject> gameObjects;
        public List<GameObject> GameObjects {
            [MethodImpl(MethodImplOptions.NoInlining)]
            set {
                    gameObjects = value;
                this.dirty = true;
            }
        }
        #endregion

        // Component Code
        #region Private Logic
        bool dirty;

        [MethodImpl(MethodImplOptions.NoInlining)]
        public void Apply()
        {
             // Cleared first, so a step below can mark the component dirty again and get another
             // pass.
             this.dirty = false;
            var mipMap = probe != null ? probe.EnvMap : null;
            // 1 when there is no probe or no env map; otherwise it is taken from the env map width
            // through LeastSignificantBitIndex.
            var mipmapCount = 1f;
            if(mipMap != null) {
                mipmapCount = LeastSignificantBitIndex((uint)mipMap.GetSize().x);
            }

            var worldToProxyBox = Matrix4.identity;

            if (enableBoxProjection) {
                if (proxyBox != null) {
                    // HalftExtents is used as the box factors, and the volume's inverse transform
                    // as the world-to-box matrix.
                    var normalizedFactors = proxyBox.HalftExtents;
                    worldToProxyBox = proxyBox.InverseTransformMatrix;

                    if (gameObjects == null) {
                        // This path writes through Material.FragmentConstants on each found
                        // object's MeshComponent. The GameObjects path below calls Set on the
                        // first material of every MeshComponent in the children.
                        foreach (var g in owner.Find(g => g.GetComponent<MeshComponent>() != null)) {
                            var m = g.GetComponent<MeshComponent>();
                            m.Material.FragmentConstants.SetNamedConstant("g_ProxyBoxFactors", normalizedFactors);
                            m.Material.FragmentConstants.SetNamedConstant("g_WorldToProxyBox", worldToProxyBox);
                            m.Material.FragmentConstants.SetNamedConstant("maxMipLevel", mipmapCount);
                        }
                    } else {
                        foreach (var g in gameObjects.SelectMany(g => g.GetComponentsInChildren<MeshComponent>())) {
                            g.Materials.FirstOrDefault()?.Set("g_ProxyBoxFactors", normalizedFactors);
                            g.Materials.FirstOrDefault()?.Set("g_WorldToProxyBox", worldToProxyBox);
                            g.Materials.FirstOrDefault()?.Set("maxMipLevel", mipmapCount);
                        }
                    }
                } else {
                    // Without a proxy box, projection is turned off and the component is marked
                    // dirty again. The next OnUpdate therefore runs Apply down the disabled branch
                    // and writes the neutral values.
                    this.enableBoxProjection = false;
                    this.dirty = true;
                }
            } else {
                if (gameObjects == null) {
                    foreach (var g in owner.Find(g => g.GetComponent<MeshComponent>() != null)) {
                        var m = g.GetComponent<MeshComponent>();
                        // Neutral values: unit factors and the identity matrix, with the same
                        // maxMipLevel as the projected branch.
                        m.Material.FragmentConstants.SetNamedConstant("g_ProxyBoxFactors", Vector3.one);
                        m.Material.FragmentConstants.SetNamedConstant("g_WorldToProxyBox", Matrix4.identity);
                        m.Material.FragmentConstants.SetNamedConstant("maxMipLevel", mipmapCount);
                    }
                } else {
                    foreach (var g in this.gameObjects.SelectMany(g => g.GetComponentsInChildren<MeshComponent>())) {
                        g.Materials.FirstOrDefault()?.Set("g_ProxyBoxFactors", Vector3.one);
                        g.Materials.FirstOrDefault()?.Set("g_WorldToProxyBox", Matrix4.identity);
                        g.Materials.FirstOrDefault()?.Set("maxMipLevel", mipmapCount);
                    }
                }
            }
        }

        /// <summary>
        /// These lifecycle hooks, Update and Material_DataChanged only mark the component dirty;
        /// the work happens in OnUpdate.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public override void OnActivate() => this.dirty = true;

        [MethodImpl(MethodImplOptions.NoInlining)]
        public override void OnDeactivate() => this.dirty = true;

        [MethodImpl(MethodImplOptions.NoInlining)]
        void Update() => this.dirty = true;

        /// <summary>
        /// At most one Apply per update, however many changes arrived since the last one.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public override void OnUpdate() { if (this.dirty) Apply(); }

        [MethodImpl(MethodImplOptions.NoInlining)]
        void Material_DataChanged() => this.dirty = true;

        [MethodImpl(MethodImplOptions.NoInlining)]
        void ApplyOverride(MeshComponent meshComponent, float mipmapCount, Vector3 normFactor, Matrix4 worldToProxyBox)
        {
            // Only the first material of the mesh is touched.
            var mat = meshComponent.Materials.FirstOrDefault();
            {
                if (probe != null) {
                    // can only do this for one level override per probe; so this is one per object
                    mat.Techniques.SetupAppendedTransformList();

                    mat.FragmentConstants.SetNamedConstant("maxMipLevel", mipmapCount);
                    mat.FragmentConstants.SetNamedConstant("g_ProxyBoxFactors", normFactor);
                    mat.FragmentConstants.SetNamedConstant("g_WorldToProxyBox", worldToProxyBox);
                } else {
                    // Without a probe, every fragment constant of the material is cleared, not
                    // only the three set above.
                    mat.FragmentConstants.ClearAllConstants();
                }
            }
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        void ApplyOverride(List<GameObject> gos)
        {
        }
        #endregion

        /// <summary>
        /// No token has a case, so every call leaves the component unchanged.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        void IFastAccess.SetFastValue(int token, int level, object value)
        {
            switch (token)
            {
            }
        }
    }
}
