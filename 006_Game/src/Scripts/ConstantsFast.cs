using Ixtarex.Aspects;

namespace Game.Scripts
{
    /// <summary>
    /// The fast-access tokens the board reads and writes a tile's members by (see
    /// <see cref="Tile.GetFastValue{T}"/> and <see cref="Ixtarex.Engine.Component.SetFastValue"/>):
    /// each token is the one its member's name gives, at the storage level.
    /// </summary>
    public static class ConstantsFast
    {
        /// <summary>
        /// The level the tile's values are kept at.
        /// </summary>
        public const int StorageIndex = 0;

        /// <summary>
        /// Whether the tile's meshes are shown.
        /// </summary>
        public static readonly int TokenMeshesEnabled = FastTokenKey.Compute("MeshesEnabled", StorageIndex).token;

        /// <summary>
        /// Whether collecting the tile hands its collect value on.
        /// </summary>
        public static readonly int TokenHasIntensity = FastTokenKey.Compute("HasIntensity", StorageIndex).token;

        /// <summary>
        /// The value a collected tile counts for (<see cref="Tile.CollectValue"/>).
        /// </summary>
        public static readonly int TokenCollectValues = FastTokenKey.Compute("CollectValue", StorageIndex).token;
    }
}
