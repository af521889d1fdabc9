using System.Collections.Generic;
using Ixtarex.Engine;

namespace Game.Characters
{
    /// <summary>
    /// Swaps the material of a character's renderers (to its silhouette) and puts the default
    /// back.
    /// </summary>
    public class MaterialsController : Component
    {
        public Material SilhouetteMaterial { get; set; }

        public Material DefaultMaterial { get; set; }

        public IEnumerable<MeshRendererComponent> Renderers => GameObject.GetComponentsInChildren<MeshRendererComponent>(true);

        public void ChangeMaterial(MeshRendererComponent renderer, Material material)
        {
            renderer.Material = material;
        }

        public void RestoreDefault(MeshRendererComponent renderer)
        {
            renderer.Material = DefaultMaterial;
        }
    }
}
