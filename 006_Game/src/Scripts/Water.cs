/*
 * Water component marked with the Scripts/Water component attribute. It holds write-only
 * references to the mesh, the top and bottom background, and the particle objects. Its activate,
 * deactivate and update hooks have empty bodies, and UpdateWaterMesh reads MeshObj into a local
 * variable.
 */
using Game.Scripts;
using Ixtarex.Aspects;
using Ixtarex.Engine;
using Mathf = Ixtarex.Engine.Mathf;

namespace Game.Scripts
{
    [Component("Scripts/Water", false)]
    public class Water : Component, IFastAccess
    {
        public GameObject MeshObj { private get; set; }
        public GameObject BGTopObj { private get; set; }
        public GameObject BGBottomObj { private get; set; }
        public GameObject ParticleObj { private get; set; }
        public override void OnActivate()
        {
        }
        public override void OnDeactivate()
        {
        }
        public override void OnUpdate()
        {
        }
        public void UpdateWaterMesh()
        {
            GameObject gameObject = this.MeshObj;
        }
    }
}
