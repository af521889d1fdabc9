/*
 * Registers the console, device and ELK loggers with Log at startup and removes them at shutdown.
 * Both private methods carry Conditional("ENABLE_LOGGER"), so calls to them are removed when that
 * symbol is not defined. AddLoggers and RemoveLoggers then do nothing.
 */
using static Ixtarex.Engine.GameApplication;
using Ixtarex.Aspects;
using Ixtarex.Collections;
using Ixtarex.Logs;
using Ixtarex.Util;
using System.Diagnostics;

namespace Ixtarex.Engine
{
    internal static class GameLog
    {
        private static ConsoleLogger consoleLogger;
        private static DeviceLogger deviceLogger;
        private static SyslogLogger syslogLogger;
        private static EngineElkLogger elkLogger;

        public static void AddLoggers(Arguments args)
        {
            AddDevelopmentLoggers(args);
        }

        public static void RemoveLoggers()
        {
            RemoveDevelopmentLoggers();
        }

        [Conditional("ENABLE_LOGGER")]
        private static void AddDevelopmentLoggers(Arguments args)
        {
            consoleLogger = new ConsoleLogger();
            deviceLogger = new DeviceLogger();
            // The syslog logger is not added to Log itself. It only receives what the ELK logger
            // forwards, and only when the arguments enable ELK logging.
            syslogLogger = new SyslogLogger();
            elkLogger = new EngineElkLogger(syslogLogger) { Enabled = args.LogElkEnabled };

            Log.AddLogger(consoleLogger);
            Log.AddLogger(deviceLogger);
            Log.AddLogger(elkLogger);
        }

        [Conditional("ENABLE_LOGGER")]
        private static void RemoveDevelopmentLoggers()
        {
            if (consoleLogger != null)
                Log.RemoveLogger(consoleLogger);
            if (deviceLogger != null)
                Log.RemoveLogger(deviceLogger);
            if (elkLogger != null)
                Log.RemoveLogger(elkLogger);

            consoleLogger = null;
            deviceLogger = null;
            syslogLogger = null;
            elkLogger = null;
        }
    }
}
