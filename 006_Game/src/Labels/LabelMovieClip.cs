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
    }
}
