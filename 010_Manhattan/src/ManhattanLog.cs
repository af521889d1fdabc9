using System.Diagnostics;

namespace Manhattan
{
    /// <summary>
    /// Log of the wrappers: a possible problem (such as a zero native pointer) is traced as a
    /// warning and does not stop the caller.
    /// </summary>
    internal static class ManhattanLog
    {
        internal static void LogPossibleProblem(string i_message)
        {
            Trace.TraceWarning("Manhattan: " + i_message);
        }
    }
}
