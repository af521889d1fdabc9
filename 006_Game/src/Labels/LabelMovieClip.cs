namespace Game.Labels
{
    using Ixtarex.Aspects;
    using Ixtarex.Engine;

    /// <summary>
    /// Adds a Movie Clip to a Label.
    /// </summary>
    [Component("Labels/Label movie clip", false)]
    public class LabelMovieClip : LabelElement, IFastAccess
    {
        /// <summary>
        /// This stays null until a type is assigned through the write-only MovieClipType property.
        /// </summary>
        private MovieClipType movieClipType = null;

        /// <summary>
        /// Sets the movie clip type.
        /// </summary>
        public MovieClipType MovieClipType { set => this.movieClipType = value; }

        /// <summary>
        /// Sets the scale of the movie clip.
        /// </summary>
        public Vector2 Scale { set; private get; } = Vector2.One;

        /// <summary>
        /// The export name of the movie clip shown.
        /// </summary>
        public string MovieClipName { get; set; }

        /// <summary>
        /// Where the clip stands in its label, as fractions of the label's width and height.
        /// </summary>
        public float MovieAnchorX { get; set; }
        public float MovieAnchorY { get; set; }

        public bool Visible { get; set; } = true;

        /// <summary>
        /// The rectangle of the label target the clip is placed in; empty with no target.
        /// </summary>
        public System.Drawing.Rectangle ParentRect => this.Parent?.Rect ?? System.Drawing.Rectangle.Empty;
    }
}
