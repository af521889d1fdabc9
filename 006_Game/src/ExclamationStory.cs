namespace Game
{
    /// <summary>
    /// The bonus story that closes a photo wall page; it belongs to no POI.
    /// </summary>
    public class ExclamationStory : Story
    {
        public ExclamationStory()
            : base(null, null, null, null, false, 0, 0)
        {
        }
    }
}
