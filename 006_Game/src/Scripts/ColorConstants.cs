using Ixtarex.Engine;

namespace Game.Scripts
{
    /// <summary>
    /// The colours a tile's material is tinted with (its shader's "_Color", red, green and blue).
    /// </summary>
    public static class ColorConstants
    {
        /// <summary>
        /// No tint: the tile as it is drawn.
        /// </summary>
        public static readonly Vector3 White = new Vector3(1.0f, 1.0f, 1.0f);

        /// <summary>
        /// The tint of a darkened tile.
        /// </summary>
        public static readonly Vector3 DarkerTileColor = new Vector3(0.5f, 0.5f, 0.5f);
    }
}
