using System;
using Ixtarex.Logs;

namespace Ixtarex.Util
{
    /// <summary>
    /// The logging channel of this part: writes each message to the program's log, under its
    /// channel as the category.
    /// </summary>
    public static class Logging
    {
        public static void LogException(LOG_CHANNEL channel, Exception exception)
        {
            Log.Error(channel.ToString(), exception.Message, exception);
        }
    }
}
