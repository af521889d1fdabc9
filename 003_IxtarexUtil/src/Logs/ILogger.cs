namespace Ixtarex.Logs
{
    /// <summary>
    /// A destination of log entries; <see cref="Log.AddLogger"/> hands it every entry written.
    /// </summary>
    public interface ILogger
    {
        void EntryAdded(LogEntry entry);
    }
}
