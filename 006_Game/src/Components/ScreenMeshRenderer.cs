using System.Collections.Generic;
using Game.Utils;
using Ixtarex.Engine;

namespace Game.Components
{
    /// <summary>
    /// Draws its object's screen meshes clipped to its clipping's borders, on its render layers,
    /// and with the overlays drawn after it (each given by its vertical overflow).
    /// </summary>
    public class ScreenMeshRenderer : Component
    {
        private readonly List<int> layers = new List<int>();

        public ClippingInfo ClipInfo { get; set; }

        public List<float> PostOverlayRenderers { get; } = new List<float>();

        /// <summary>
        /// Draws the meshes on that render layer too.
        /// </summary>
        public void AddLayer(int layer)
        {
            if (!layers.Contains(layer))
                layers.Add(layer);
        }
    }
}
