namespace Game.Scripts
{
    /// <summary>
    /// The game object tags the board reads.
    /// </summary>
    public static class TAGS
    {
        public const string GENERATED = "Generated";
        public const string FREE_BALL = "FreeBall";
        public const string FIXED_BALL = "FixedBall";
        public const string FREE_GRAY_BALL = "FreeGrayBall";
    }
}
