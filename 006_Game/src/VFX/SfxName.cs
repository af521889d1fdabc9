namespace Game.VFX
{
    /// <summary>
    /// The names of the sound effects the UI plays.
    /// </summary>
    public static class SfxName
    {
        public const string NoEncouragement = "NoEncouragement";
    }
}
