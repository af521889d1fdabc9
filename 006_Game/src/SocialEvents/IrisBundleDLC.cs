namespace Game.SocialEvents
{
    /// <summary>
    /// The asset bundle of one event on the event asset server. FastIsDone tells that the last
    /// download finished.
    /// </summary>
    public class IrisBundleDLC : DLCBase
    {
        public static bool FastIsDone { get; set; }

        public readonly SocialEvent evt;

        public IrisBundleDLC(SocialEvent evt)
        {
            this.evt = evt;
        }
    }
}
