using Ixtarex.Engine;
using Ixtarex.Engine.UI.Flash;
using Ixtarex.Engine.UI.Flash.Media;
using Game;
using Ixtarex.Logs;
using System;
using Ixtarex.Aspects;


namespace UserInterface
{
    /// <summary>
    /// Component to display bdae objects on stage.
    /// </summary>
    public class BdaeDisplay : WorldDisplay, ICustomPausable, IPausable, IFastAccess
    {
        #region Exported properties
        /// <summary>
        /// Write-only, like the other exported properties of this component.
        /// </summary>
        public float UniformScale
        {
            set
            {
            }
        }

        public bool FadeEnabled
        {
            set
            {
            }
        }

        /// <summary>
        /// This is neccessary because we use <see cref="ConcreteCacheSlot"/>.
        /// If some Controlnodes are expired and remain as null value of weak_ptr, game is crashed by static_case<> in ConcreteCacheSlot::ResolveData
        /// When a control node is null, it means <see cref="ConceteCacheSlot"/>'s <see cref="WorldObject"/> which is attached to the original control node information and hierarchy is expired.
        /// </summary>
        public bool IsDisposed
        {
            // Write-only, so callers can flag disposal through this property but cannot query it
            // here.
            set
            {
            }
        }
        #endregion

        private void BdaeDisplay_AddedToStage(object sender, EventArgs e)
        {
        }

        /// <summary>
        /// EnterFrame fires on every frame while the display is on stage, so any work added here is
        /// paid each frame.
        /// </summary>
        private void BdaeDisplay_EnterFrame(object sender, EventArgs e)
        {
        }

        private void BdaeDisplay_RemovedFromStage(object sender, EventArgs e)
        {
        }

        /// <summary>
        /// This function will refresh the RootObject in order to rebind the animation group and at the same time displaying the bdae mesh.
        /// </summary>
        public void RefreshRootObject()
        {
        }

        /// <summary>
        /// Takes the root object explicitly, so it can unbind an object other than the current
        /// root.
        /// </summary>
        public void Unbind(GameObject rootObj)
        {
        }

        #region Implementation of IPausable

        /// <summary>
        /// Pauses the animations of the current BDAE.
        /// </summary>
        public void Pause()
        {
        }

        /// <summary>
        /// Unpauses the animations of the current BDAE.
        /// </summary>
        public void Resume()
        {
        }

        /// <summary>
        /// Private overload for a single animator. The parameterless Pause and Resume are the
        /// IPausable members.
        /// </summary>
        private void Pause(EmbeddedAnimatorComponent animator)
        {
        }

        private void Resume(EmbeddedAnimatorComponent animator)
        {
        }

        #endregion

        /// <summary>
        /// Explicit interface implementation, callable only through an IFastAccess reference.
        /// </summary>
        void IFastAccess.SetFastValue(int token, int level, object value)
        {
            this.FastSetFallback(token, level, value);
        }
    }
}
