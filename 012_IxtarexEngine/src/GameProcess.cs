using System.Runtime.CompilerServices;
using Ixtarex.Util;

namespace Ixtarex.Engine
{
    public static class GameProcess
    {
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static void runProcess_OutputDataReceived(object sender, ItemEventArgs<string> e)
        {
        }
    }
}
