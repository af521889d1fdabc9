using Ixtarex.Logs;

namespace Game.Scripts.Utilities
{
    /// <summary>
    /// Checks that only report a failure: the problem goes to the log and the caller goes on.
    /// </summary>
    public class Ensure
    {
        public static Ensure Instance { get; } = new Ensure();

        /// <summary>
        /// True when the value is there; else logs the message as an error and gives false.
        /// </summary>
        public bool IsNotNull(object value, string message)
        {
            if (value != null)
                return true;
            Log.Error(message);
            return false;
        }
    }
}
