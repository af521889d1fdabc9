using System.Linq;
using Ixtarex.Engine;

namespace Game.Components.CampaignMap
{
    /// <summary>
    /// A box shape seen from above (X and Z) around an object.
    /// </summary>
    public class AxisBox2Shape
    {
        public AxisBox2 Box { get; private set; }

        /// <summary>
        /// The box of the object's meshes around its position; empty meshes give a point.
        /// </summary>
        public static AxisBox2Shape Create(GameObject gameObject)
        {
            var position = gameObject.WorldPosition;
            var bounds = gameObject.GetComponentsInChildren<MeshComponent>().Select(mesh => mesh.BoundingBox).ToList();
            float x0 = position.X + bounds.Select(b => b.Min.X).DefaultIfEmpty().Min(), x1 = position.X + bounds.Select(b => b.Max.X).DefaultIfEmpty().Max();
            float z0 = position.Z + bounds.Select(b => b.Min.Z).DefaultIfEmpty().Min(), z1 = position.Z + bounds.Select(b => b.Max.Z).DefaultIfEmpty().Max();
            return new AxisBox2Shape { Box = new AxisBox2(x0: x0, x1: x1, z0: z0, z1: z1) };
        }
    }
}
