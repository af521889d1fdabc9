/*
 * Receives log entries and writes each one whose message is a string as one comma-joined line: the
 * category, the message and, when the context is non-empty, the context. Entries whose message is
 * any other type are dropped without output.
 */
using Ixtarex.Logs;
using System.IO;

namespace Game.AI
{
    public class AILogger : ILogger
    {
        //Stream and writer.
        private StreamWriter writer;
        private string category;

        public AILogger(string category, StreamWriter writer)
        {
            this.writer = writer;
            this.category = category;
        }

        public void EntryAdded(LogEntry entry)
        {
            if (entry.message is string)
            {
                string csvMessage;
                if (entry.context.Length > 0)
                {
                    csvMessage = category + "," + ((string)entry.message) + "," + entry.context;
                }
                else
                {
                    csvMessage = category + "," + ((string)entry.message);
                }
                writer.WriteLine(csvMessage);

            }
        }

        //Dispose.
        internal void Dispose()
        {
            // The null check and the reset let Dispose be called more than once.
            if(writer != null)
            {
                writer.Dispose();
                writer = null;
            }
        }
    }
}
