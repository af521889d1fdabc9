/*
 * Starts an action on a new background thread, which does not keep the process running at exit.
 */
using System;
using System.Threading;

namespace Ixtarex.Util
{
    public static class MoreThread
    {
        public static void Start(Action work)
        {
            var thread = new Thread(() =>
            {
                work();
            });
            thread.IsBackground = true;
            thread.Start();
        }
    }
}
