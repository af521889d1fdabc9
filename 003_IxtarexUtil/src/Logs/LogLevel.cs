namespace Ixtarex.Logs
{
    /// <summary>
    /// How severe a log entry is, from the least to the most severe, so that a level at or above a
    /// threshold passes it. Invalid and None bound the range.
    /// </summary>
    public enum LogLevel
    {
        Invalid = -1,
        Debug,
        Info,
        Warning,
        Error,
        Assert,
        Fatal,
        None,
    }
}
