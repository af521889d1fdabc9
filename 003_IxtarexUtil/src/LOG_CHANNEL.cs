namespace Ixtarex.Util
{
    /// <summary>
    /// The channel a Logging message is written under.
    /// </summary>
    public enum LOG_CHANNEL
    {
        COMMON,
    }
}
