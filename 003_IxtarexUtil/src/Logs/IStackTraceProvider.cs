namespace Ixtarex.Logs
{
    /// <summary>
    /// Gives the stack trace that a log message carries (empty where stack traces are off).
    /// </summary>
    public interface IStackTraceProvider
    {
        string StackTrace { get; }
    }
}
