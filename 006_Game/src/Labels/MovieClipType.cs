namespace Game.Labels
{
    /// <summary>
    /// The kind of movie clip a <see cref="LabelMovieClip"/> adds to its label.
    /// </summary>
    public class MovieClipType
    {
    }
}
