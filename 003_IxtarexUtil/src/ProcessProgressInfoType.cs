namespace Ixtarex.Util
{
    /// <summary>
    /// What a ProcessProgressInfo reports: a line of standard output, a line of standard error, or
    /// the exit.
    /// </summary>
    public enum ProcessProgressInfoType
    {
        Output,
        Error,
        Exited,
    }
}
