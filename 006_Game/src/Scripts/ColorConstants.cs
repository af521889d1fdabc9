using Ixtarex.Engine;

namespace Game.Scripts
{
    /// <summary>
    /// The colours a tile's material is tinted with (its shader's "_Color").
    /// </summary>
    public static class ColorConstants
    {
        /// <summary>
        /// No tint: the tile as it is drawn.
        /// </summary>
        public static readonly Color White = Color.White;

        /// <summary>
        /// The tint of a darkened tile.
        /// </summary>
        public static readonly Color DarkerTileColor = new Color(0.5f, 0.5f, 0.5f, 1.0f);
    }
}
