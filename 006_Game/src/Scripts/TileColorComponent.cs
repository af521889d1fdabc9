using Game.Utils;
using Ixtarex.Engine;

namespace Game.Scripts
{
    /// <summary>
    /// A ball tile's colour: the ball colour it has (its type), the colour that draws it, the
    /// decoration tinted with it and the mesh above it that draws the tile.
    /// </summary>
    [Component("Scripts/TileColorComponent", false)]
    public class TileColorComponent : Component
    {
        public BallColorUtils.BallColor TileType { get; set; }

        public Color Color => BallColorUtils.BallColorToUnityColor(TileType);

        /// <summary>
        /// The decoration's material; null on a tile with no decoration.
        /// </summary>
        public Material Decoration { get; set; }

        public MeshComponent ParentMeshComponent => GameObject.GetComponentInParent<MeshComponent>();
    }
}
