/*
 * Post-process component that draws the frame through one of two techniques from the same material
 * file. It picks the technique each frame by whether the rendering camera is above the component's
 * own height. OnCreate creates the materials, and setting the tint pushes it into the inside
 * material. Drawing happens only after SetPostProcessEnabled(true). Dispose releases the materials
 * once.
 */
using System;
using Ixtarex.Aspects;
using Ixtarex.Engine;
using Ixtarex.Logs;

namespace Game.Components.PostProcess
{
    [Component("Components/Post process/Grayout grayscale", false)]
    public class GrayoutGrayscale : Component, IPostProcess, IDisposable, IFastAccess
    {
        private const string kMaterialFileName = "PostProcess/GrayoutGrayscale.bdae";
        private const string kInsideTechniqueName = "Inside";
        private const string kOutsideTechniqueName = "Outside";

        private const string kTintColorParameterName = "TintColor";

        private Material insideMaterial;
        private Material outsideMaterial;

        private Material passThroughMaterial;

        private bool disposed;

        /// <summary>
        /// Starts false, so the effect draws nothing until SetPostProcessEnabled(true), while the
        /// interface's PostProcessEnabled is always true.
        /// </summary>
        private bool isPostProcessEnabled;

        private Color tintColor;

        public Color TintColor
        {
            set
            {
                tintColor = value;
                // A tint set before OnCreate is only stored, since insideMaterial is still null
                // then.
                SetTintColorParameter();
            }
        }

        public bool ForceUseTargetDepth { get; } = false;
        bool IPostProcess.PostProcessEnabled { get; } = true;
        int IPostProcess.PostProcessPassCount { get; } = 1;
        string IPostProcess.RenderLayer { get; } = "ShaderPasses";

        void IPostProcess.PostProcess(RenderTarget source, RenderTarget target, RenderInfo renderInfo, int pass)
        {
            if (!isPostProcessEnabled)
            {
                return;
            }

            // Defaults to inside, so a frame with no known frustum or camera uses the inside
            // technique.
            bool outside = false;
            Frustum frustum = renderInfo.KnownFrustum;

            if (frustum != null)
            {
                Driver.ExternCameraRef camera = frustum.CameraProxy;

                if (camera != null)
                {
                    // Example: camera y 12 with component y 5 selects outside; equal heights
                    // select inside.
                    outside = camera.GameObject.transform.position.y > transform.position.y;
                }
            }

            Material material = outside ? outsideMaterial : insideMaterial;
            material.Apply();
            // Renders with white for the outside technique and black for the inside one.
            RenderProperties.RenderToTarget(material, source, target, 0, false,
                outside ? Colors.White : Colors.Black);
        }

        protected override void OnCreate()
        {
            insideMaterial = AssetLibrary.Instance.CreateAsset<Material>(kMaterialFileName, kInsideTechniqueName);
            outsideMaterial = AssetLibrary.Instance.CreateAsset<Material>(kMaterialFileName, kOutsideTechniqueName);

            Material material = (Material)AssetLibrary.Instance.LoadAsset(AssetLibrary.DefaultMaterialName);
            passThroughMaterial = new Material(material.Technique);

            // Failure is only logged.
            if (insideMaterial == null || outsideMaterial == null)
            {
                Ixtarex.Logs.Log.Error("Render", "Failed to create materials for GrayoutGrayscale");
            }
        }

        private void SetTintColorParameter()
        {
            if (insideMaterial != null)
            {
                insideMaterial.Set(kTintColorParameterName, tintColor);
            }
        }

        public void SetPostProcessEnabled(bool value)
        {
            isPostProcessEnabled = value;
        }

        public void Dispose()
        {
            // The flag turns a second Dispose call into a no-op.
            if (disposed)
            {
                return;
            }

            insideMaterial?.Dispose();
            outsideMaterial?.Dispose();
            passThroughMaterial?.Dispose();

            disposed = true;
        }
    }
}
