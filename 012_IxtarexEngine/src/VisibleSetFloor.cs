/*
 * Places a floor mesh from the PvsManager builder's floor data and reshapes the mesh for
 * visibility profiling. UpdateProfile runs on creation, on the Refresh verb and whenever a profile
 * property is set. It picks a floor entry, scales the mesh's world size by the profile mode, sets
 * the height from area data, and strips colors or normals that the profile element does not ask
 * for. Each run while profileTotal is above zero uses up one step of the profile range.
 */
using System;
using System.Linq;

namespace Ixtarex.Engine
{
    [Component("Graphics/Visibility/Floor", false)]
    public class VisibleSetFloor : MeshComponent
    {
        private float profileHeight = 0;
        private int profileTotal = 0;
        private int profileMin;
        private int profileMax;
        private VisibilityProfileElementType profileElement;
        private VisibilityProfileMode profileMode;
        private MeshComponent targetMesh;

        public VisibleSetFloor()
        {
        }
        
        private void UpdateProfile()
        {
            var builder = AppCore.Instance.PvsManager.builder;
            // Objects are spread over the floor entries by identifier: identifier 7 with 3 entries
            // gives entry 1.
            var i = GameObject.Identifier % builder.VisibleSetFloorInfo.Count;
            var normals = profileElement == VisibilityProfileElementType.Normal || profileElement == VisibilityProfileElementType.Both;
            var colors = profileElement == VisibilityProfileElementType.Color || profileElement == VisibilityProfileElementType.Both;
            // The data entry is element 0 while no profile steps remain and entry i otherwise;
            // GetFloorInfo below always receives i.
            var data = builder.VisibleSetFloorInfo.ElementAt(profileTotal == 0 ? 0 : i);
            var meshComponent = GameObject.GetComponent<MeshComponent>();
            // Height scales the world size by (0, 1), Depth by (0, -1) and Both by (-1, 1); any
            // other mode gives null, and the unit Y vector is used instead.
            var mode = profileMode == VisibilityProfileMode.Height ? new Vector2(0, 1)
                : profileMode == VisibilityProfileMode.Depth ? new Vector2(0, -1)
                : profileMode == VisibilityProfileMode.Both ? new Vector2(-1, 1)
                : (Vector2?)null;

            // Store target
            targetMesh = meshComponent;

            // Has WorldSize properties
            if(!(targetMesh is IHasWorldSizeProperties worldMesh))
                return;

            builder.GetFloorInfo(i, data.x, data.z, out Vector3 position, out Vector3? size);

            // Has WorldSize properties
            if(worldMesh is IHasWorldSizeProperties worldMesh2)
                worldMesh2.WorldSize *= mode ?? Vector2.UnitY;
            
            // Area data
            var floorData = builder.options.areaData[Math.Max(0, Math.Min((int)(data.z / size?.z), builder.options.areaData.Length - 1))];
            // The area index is data.z divided by the size's z, clamped into the array: z 25 with
            // size z 10 gives 2. With no profile steps left, the height is the area midpoint plus
            // profileHeight, scaled by size y: min 0, max 4, height 1 and size y 2 give position.y
            // + 6. Otherwise the height stays at position.y.
            var yValue = position.y + ((profileTotal == 0) ? (floorData.max + floorData.min) / 2 + profileHeight : 0) * (size?.y ?? 1);

            // Use profile
            Position = AppCore.Instance.AlterPositionToPlayer(new Vector3(position.x, yValue, position.z));
            Matrix = Matrix4x4.Identity;

            meshComponent.ForConsistentSnapshot(mesh =>
            {
                mesh.SubMeshCount = 1;
                mesh.Submeshes[0].MeshRenderingMethod = MeshRenderingMethod.Standard;

                if(!colors)
                    mesh.MeshData.Colors = new CCColor4B[0];
                
                if(!normals)
                    mesh.Normals = new Vector3[0];

                // Enable profiling
                if (profileTotal > 0)
                {
                    // The count is decremented before EnableProfiling, so a range of length 3
                    // passes 2, 1 and 0 on the next three updates; after that, updates take the
                    // midpoint height path.
                    profileTotal--;
                    mesh.EnableProfiling(profileTotal);
                }
            });
        }

        protected override void OnCreate()
        {
            UpdateProfile();
        }

        [Ixtarex.Util.Verb]
        private void Refresh()
        {
            UpdateProfile();
        }
        
        public VisibilityProfileElementType ProfileElement { set { profileElement = value; UpdateProfile(); } }
        public VisibilityProfileMode ProfileMode { set { profileMode = value; UpdateProfile(); } }
        public float ProfileHeight { set { profileHeight = value; UpdateProfile(); } }
        /// <summary>
        /// Setting the range sets profileTotal to its length and runs UpdateProfile at once, which
        /// already uses up the first step.
        /// </summary>
        public Range<int> ProfileRange  { set { profileMin = value.Minimum; profileMax = value.Maximum; profileTotal = value.Length; UpdateProfile(); } }
    }

}
