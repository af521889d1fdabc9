/*
 * A render-layer subpass component that takes vertical clipping settings and a flag for using the
 * main camera's target aspect ratio through set-only properties. It exposes a scissor rectangle
 * and holds references to an event manager and a top scene object alongside its pass, render and
 * lifecycle overrides.
 */
using Game.DataTables;
using Game.Scripts.Events;
using Game.Utils;
using Ixtarex.Engine;
using System.Diagnostics;
using System.Runtime.CompilerServices;

namespace Game.Components
{
    public class ScissorManager : RenderLayerSubpassComponent
    {
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private ClippingInfo verticalClipping;

        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private bool useMainCameraTargetAspectRatio;
        /// <summary>
        /// Set-only: the clipping info is kept in a private field and cannot be read back through
        /// this property.
        /// </summary>
        public ClippingInfo VerticalClipping
        {
            [MethodImpl(MethodImplOptions.NoInlining)] set
            {
                verticalClipping = value;
            }
        }

        public bool UseMainCameraTargetAspectRatio
        {
            [MethodImpl(MethodImplOptions.NoInlining)] set
            {
                useMainCameraTargetAspectRatio = value;
            }
        }

        private bool isMainView;

        private EventManager eventManager;

        private GameObject topSceneObject;

        /// <summary>
        /// A get-only auto-property, so only a constructor can assign it; the constructor here
        /// assigns nothing, leaving it at its default value.
        /// </summary>
        public AxisBox2 ScissorRectangle { [MethodImpl(MethodImplOptions.NoInlining)] get; }
        [MethodImpl(MethodImplOptions.NoInlining)] public ScissorManager()
        {
        }

        [MethodImpl(MethodImplOptions.NoInlining)] protected override void BeginPass(Ixtarex.Engine.GraphicsSystem.RenderPassState state)
        {

        }
        [MethodImpl(MethodImplOptions.NoInlining)] public override void OnRender(RenderInfo renderInfo)
        {

        }
        [MethodImpl(MethodImplOptions.NoInlining)] public override void OnStart()
        {
        }
        [MethodImpl(MethodImplOptions.NoInlining)] public override void OnStop()
        {
        }

        [MethodImpl(MethodImplOptions.NoInlining)] private void LevelStarted()
        {

        }

        [MethodImpl(MethodImplOptions.NoInlining)] public void HackIOSScissor()
        {

        }
    }
}
