using Ixtarex.Logs;

namespace Ixtarex.VSS
{
    /// <summary>
    /// The console the screens print their notices to; each line goes to the program's log.
    /// </summary>
    public static class Console
    {
        public static void PrintWarning(string message)
        {
            Log.Warning(message);
        }
    }
}
