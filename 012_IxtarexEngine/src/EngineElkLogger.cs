/*
 * Turns log entries into small JSON objects and, while Enabled is set, hands them on as new
 * entries to a SyslogLogger. Subclasses can add fields through AddAutomaticFields before each
 * object is serialized. LogToFile builds a richer object with a rolling sequence number and thread
 * id. It appends that object to OutputPath, preceded by prefix and followed by a comma.
 */
using Ixtarex.Collections;
using Ixtarex.Logs;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using System.IO;

namespace Ixtarex.Engine
{
    public class EngineElkLogger :
        ILogger
    {
        private string screenResolution;
        private string cpuFingerprint;
        private int sequence;
        private readonly string prefix;

        private SyslogLogger syslogLogger;

        public bool Enabled { get; set; }
        public bool WriteToFile { get; }
        public bool DontUsePrefix { get; }
        public string Filename { get; protected set; }
        public string OutputDirectory { get; protected set; }
        public string OutputPath { get; }

        public EngineElkLogger(SyslogLogger logger)
        {
            OutputPath = "";
            syslogLogger = logger;
        }

        /// <summary>
        /// Only the five listed levels are forwarded, and entries with any other level are dropped
        /// silently.
        /// </summary>
        public void EntryAdded(LogEntry logEntry)
        {
            if (Enabled)
            {
                switch (logEntry.Level)
                {
                    case LogLevel.Debug:
                    case LogLevel.Info:
                    case LogLevel.Warning:
                    case LogLevel.Error:
                    case LogLevel.Assert:
                        Syslog(logEntry.Level, logEntry.Message);
                        break;
                }
            }
        }

        protected virtual void AddAutomaticFields(JObject entry)
        {
        }

        /// <summary>
        /// Null or empty messages produce no entry. The forwarded entry keeps the original level,
        /// but its message is the serialized JSON text.
        /// </summary>
        protected virtual void Syslog(LogLevel level, string message)
        {
            if (!string.IsNullOrEmpty(message))
            {
                JObject entry = new JObject
                {
                    {"level", level.ToString()},
                    {"message", message}
                };

                AddAutomaticFields(entry);
                syslogLogger.EntryAdded(new LogEntry(level, entry.ToString()));
            }
        }

        protected virtual void LogToFile(LogLevel level, string message)
        {
            // Keeps sq in 1..9999. At sequence 9998 the next entry gets 9999, and the call after
            // that resets to 0 and numbers its entry 1. The reset runs even when the message is
            // empty.
            if ((sequence + 1) >= 10000)
                sequence = 0;

            if (!string.IsNullOrEmpty(message))
            {
                JObject entry = new JObject
                {
                    {"sq", ++sequence},
                    {"tid", System.Threading.Thread.CurrentThread.ManagedThreadId},
                    {"level", level.ToString()},
                    {"pid", screenResolution},
                    {"message", message}
                };

                AddAutomaticFields(entry);

                string entryString = prefix + entry + ",";
                File.AppendAllText(OutputPath, entryString);
            }
        }
    }
}
