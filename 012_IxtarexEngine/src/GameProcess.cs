using System.Runtime.CompilerServices;
using Ixtarex.Util;

namespace Ixtarex.Engine
{
    public static class GameProcess
    {
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static void runProcess_OutputDataReceived(object sender, ItemEventArgs<string> e)
        {
            // Each line a child process writes goes to the log; the end of its output (null) does not.
            if (e.Item != null)
                Ixtarex.Logs.Log.Debug("Process", e.Item);
        }
    }
}
