/*
 * Renders a mesh whose texture comes from a file path. It registers that path with
 * TextureComponent on start and unregisters it on destroy. Before each render it binds its texture
 * field to the shader parameter named by TextureColorParamName, then runs the base mesh rendering.
 * Write-only properties fill the private fields, and smooth raises z step by step over time.
 */
using System;
using System.Threading;
using System.Threading.Tasks;
using Ixtarex.Aspects;

namespace Game.Components
{

    public class CatenaryRenderer : Ixtarex.Engine.MeshComponent
    {
        [Ixtarex.Util.FileNameAttribute("Texture path", "*.png;*.tga")]
        public string TextureFile
        {
            set { texturePath = value; }
        }

        public string TextureColorParamName
        {
            set { textureColorParamName = value; }
        }

        public Ixtarex.Engine.Catenary2D Source
        {
            set { catenary = value; }
        }

        public string KnotTemplate
        {
            set { knotTemplate = value; }
        }

        public float Z
        {
            set { z = value; }
        }

        [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)] string texturePath;
        [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)] string textureColorParamName;
        [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)] Ixtarex.Engine.Catenary2D catenary;
        [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)] string knotTemplate;
        [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)] float z;
        Ixtarex.Engine.Texture texture;

        public override void OnStart()
        {
            // Register and Unregister both read texturePath, so changing TextureFile after start
            // would unregister a different path than the one registered.
            TextureComponent.Register(texturePath);
        }

        protected override void OnDestroy()
        {
            TextureComponent.Unregister(texturePath);
        }

        public override void OnBeforeRender(Ixtarex.Engine.RenderInfo renderInfo)
        {
            // Binding happens before base.OnBeforeRender so the parameter is set when the base
            // render step runs.
            texture.SetAsShaderParam(textureColorParamName);
            base.OnBeforeRender(renderInfo);
        }

        void SetupKnot()
        {
        }

        void UpdateMesh()
        {
        }

        /// <summary>
        /// Raises z from `from` toward `to` by 0.01 every 1/60, stopping early when the token is
        /// cancelled or a destroy is pending. For example, 0 to 1 takes about 100 waits.
        /// </summary>
        async Task smooth(float from, float to, System.Threading.CancellationToken cancellationToken)
        {
            using (var cts = CancellationTokenSource.CreateLinkedTokenSource(cancellationToken))
            {
                float value = from;
                while (value < to && cts.IsCancellationRequested == false && IsDestroyPending == false)
                {
                    z = value;
                    DestroyPendingChecker.Recheck = true;
                    await Sequence.WaitFor(1 / 60f);
                    value += 0.01f;
                }

                // The final write happens only when the loop reached `to`, not on cancel or
                // destroy, and can overshoot. For example, 0 to 0.015 sets z to 0 and 0.01, then
                // ends at 0.02.
                if (value >= to)
                {
                    z = value;
                    DestroyPendingChecker.Recheck = true;
                }
            }
        }
    }
}
