using System;

namespace Ixtarex.Util
{
    /// <summary>
    /// The logging channel of this part: writes each message, with its channel, to the standard
    /// error stream.
    /// </summary>
    public static class Logging
    {
        public static void LogException(LOG_CHANNEL channel, Exception exception)
        {
            Console.Error.WriteLine("[" + channel + "] " + exception);
        }
    }
}
