namespace Game.Labels
{
    using Ixtarex.Aspects;
    using Ixtarex.Engine;

    /// <summary>
    /// Adds a Tile to a Label.
    /// </summary>
    [Component("Labels/Label tile", false)]
    public class LabelTile : LabelElement, IFastAccess
    {
        /// <summary>
        /// These fields are write-only through the properties below and start as null and zero. The
        /// setters accept any value, including non-positive image sizes.
        /// </summary>
        string tileType;
        int imageWidth;
        int imageHeight;

        /// <summary>
        /// Sets the tile type string.
        /// </summary>
        public string TileType
        {
            set => this.tileType = value;
        }

        /// <summary>
        /// Specifies the width of the image to export.
        /// </summary>
        public int ImageWidth
        {
            set => this.imageWidth = value;
        }

        /// <summary>
        /// Specifies the height of the image to export.
        /// </summary>
        public int ImageHeight
        {
            set => this.imageHeight = value;
        }
    }
}
