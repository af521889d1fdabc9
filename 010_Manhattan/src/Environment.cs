namespace Manhattan
{
    /// <summary>
    /// The content server environment an asset manager may be forced to, named by the game's
    /// settings.
    /// </summary>
    public enum Environment
    {
    }
}
