using System.Runtime.CompilerServices;
using Ixtarex.Logs;

namespace Ixtarex.Util
{
    /*
        This class eclipse the deficiences on .NET API of reflection. Some methods use reflection and hashing to fetch data faster.
    */
    public class MoreEnvironment
    {
        // Implements functions to create stack trace
        class ActivableStackTraceProvider : IStackTraceProvider
        {
            /// <summary>
            /// Nested without a modifier, so the class is private; outside code reaches it only
            /// through IStackTraceProvider and EnableStackTrace.
            /// </summary>
            bool enableStackTrace;

            // Enabled stack trace?
            public bool EnableStackTrace { set { enableStackTrace = value; } }

            // Current stackTrace
            public string StackTrace { [MethodImpl(MethodImplOptions.NoInlining)] get { return enableStackTrace ? System.Environment.StackTrace : string.Empty; } }
        }

        // Current stacktrace provider used to create log messages
        static ActivableStackTraceProvider _StackTraceProvider = new ActivableStackTraceProvider();

        // true: makes stack available in log message. The more functions on the stack the slower will be log method call.
        public static bool EnableStackTrace { [MethodImpl(MethodImplOptions.NoInlining)] set { _StackTraceProvider.EnableStackTrace = value; } }

        // Returns current stack trace if enabled. If disabled program will lock. Please, check EnableStackTrace before using this property 
        public static string StackTrace { [MethodImpl(MethodImplOptions.NoInlining)] get { return _StackTraceProvider.StackTrace; } }

        /// <summary>
        /// Typed as the interface, so callers cannot reach the private provider class.
        /// </summary>
        public static IStackTraceProvider StackTraceProvider { [MethodImpl(MethodImplOptions.NoInlining)] get { return _StackTraceProvider; } }
    }
}
