using System;
using System.Collections.Generic;

namespace Ixtarex.Logs
{
    /// <summary>
    /// The program's log: every entry written here goes to each logger added with
    /// <see cref="AddLogger"/> (the console, the device, the ELK relay), in the order they were added.
    /// </summary>
    public static class Log
    {
        private static readonly object sync = new object();
        private static ILogger[] loggers = new ILogger[0];

        public static void AddLogger(ILogger logger)
        {
            lock (sync)
            {
                var list = new List<ILogger>(loggers);
                list.Add(logger);
                loggers = list.ToArray();
            }
        }

        public static void RemoveLogger(ILogger logger)
        {
            lock (sync)
            {
                var list = new List<ILogger>(loggers);
                list.Remove(logger);
                loggers = list.ToArray();
            }
        }

        /// <summary>
        /// Hands the entry to every logger, unless it is below the log level.
        /// </summary>
        public static void Write(LogEntry entry)
        {
            if (entry.Level < LogLevel)
                return;
            foreach (ILogger logger in loggers)
                logger.EntryAdded(entry);
        }

        /// <summary>
        /// An entry from a native library's log callback, at the level it gives.
        /// </summary>
        public static void LogFormat(string category, LogLevel level, string message)
        {
            Write(new LogEntry(level, category, message, null));
        }

        public static void Debug(string message)
        {
            Write(new LogEntry(LogLevel.Debug, message));
        }

        public static void Debug(string category, string message)
        {
            Write(new LogEntry(LogLevel.Debug, category, message, null));
        }

        public static void Info(string message)
        {
            Write(new LogEntry(LogLevel.Info, message));
        }

        public static void Info(string category, string message)
        {
            Write(new LogEntry(LogLevel.Info, category, message, null));
        }

        /// <summary>
        /// An entry at Info level.
        /// </summary>
        public static void Message(string message)
        {
            Info(message);
        }

        /// <summary>
        /// An Info entry in a category, with a tag as its context.
        /// </summary>
        public static void Custom(string category, string tag, string message)
        {
            Write(new LogEntry(LogLevel.Info, category, message, tag));
        }

        public static void Warning(string message)
        {
            Write(new LogEntry(LogLevel.Warning, message));
        }

        public static void Warning(string category, string message)
        {
            Write(new LogEntry(LogLevel.Warning, category, message, null));
        }

        public static void LogWarning(string message)
        {
            Warning(message);
        }

        public static void LogWarning(string category, string message)
        {
            Warning(category, message);
        }

        public static void Error(string message)
        {
            Write(new LogEntry(LogLevel.Error, message));
        }

        /// <summary>
        /// An Error entry in a category; an exception given is appended to the message.
        /// </summary>
        public static void Error(string category, string message, Exception ex = null)
        {
            Write(new LogEntry(LogLevel.Error, category, ex == null ? message : message + Environment.NewLine + ex, null));
        }

        public static void Error(string category, string format, params object[] args)
        {
            Error(category, string.Format(format, args));
        }

        public static void LogError(string message)
        {
            Error(message);
        }

        public static void LogError(string category, string message)
        {
            Error(category, message);
        }

        /// <summary>
        /// A named group of entries: a Debug entry opens it and disposing the result closes it with
        /// another, so what is logged in between reads as one step.
        /// </summary>
        public static IDisposable Group(string name)
        {
            Debug("Begin " + name);
            return System.Reactive.Disposables.Disposable.Create(() => Debug("End " + name));
        }

        /// <summary>
        /// Writes an Assert entry when the condition is false.
        /// </summary>
        public static void Assert(bool condition, string message = "Assertion failed")
        {
            if (!condition)
                Write(new LogEntry(LogLevel.Assert, message));
        }

        /// <summary>
        /// The program's log level: entries below it are dropped. Invalid, the lowest, lets every
        /// entry through.
        /// </summary>
        public static LogLevel LogLevel { get; set; } = LogLevel.Invalid;
    }
}
