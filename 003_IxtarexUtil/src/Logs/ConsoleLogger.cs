using System;

namespace Ixtarex.Logs
{
    /// <summary>
    /// Writes each entry as one line to the console: errors and worse to standard error, the rest
    /// to standard output.
    /// </summary>
    public class ConsoleLogger : ILogger
    {
        public void EntryAdded(LogEntry entry)
        {
            if (entry.Level >= LogLevel.Error && entry.Level != LogLevel.None)
                Console.Error.WriteLine(entry.ToString());
            else
                Console.Out.WriteLine(entry.ToString());
        }
    }
}
