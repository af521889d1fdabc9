using System;

namespace Ixtarex.Logs
{
    /// <summary>
    /// One log entry: its level, category, message and the context it was written in.
    /// </summary>
    public class LogEntry
    {
        /// <summary>
        /// What was logged: a string as a rule, or the object handed to the log.
        /// </summary>
        public readonly object message;

        /// <summary>
        /// Where the entry was written from (an object's name or a tag); empty when not given.
        /// </summary>
        public readonly string context;

        public LogEntry(LogLevel level, string message) : this(level, null, message, null)
        {
        }

        public LogEntry(LogLevel level, string category, object message, string context)
        {
            Level = level;
            Category = category ?? string.Empty;
            this.message = message;
            this.context = context ?? string.Empty;
            Time = DateTime.UtcNow;
        }

        public LogLevel Level { get; private set; }

        public string Category { get; private set; }

        public DateTime Time { get; private set; }

        public string Message
        {
            get { return message == null ? string.Empty : message.ToString(); }
        }

        /// <summary>
        /// The syslog severity of the level plus one (Fatal 3, Error and Assert 4, Warning 5,
        /// Info 7, Debug 8), so that a syslog writer sends Priority - 1.
        /// </summary>
        public int Priority
        {
            get
            {
                switch (Level)
                {
                    case LogLevel.Fatal: return 3;
                    case LogLevel.Error:
                    case LogLevel.Assert: return 4;
                    case LogLevel.Warning: return 5;
                    case LogLevel.Info: return 7;
                    default: return 8;
                }
            }
        }

        public override string ToString()
        {
            string text = "[" + Level + "] " + (Category.Length > 0 ? Category + ": " : string.Empty) + Message;
            return context.Length > 0 ? text + " (" + context + ")" : text;
        }
    }
}
