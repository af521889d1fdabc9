/*
 * Holds a Redirection set through a write-only property, next to a ManualResetEventSlim that is
 * static and so shared by every instance.
 */
using System.Threading;
using UserInterface.Components;

namespace UserInterface.Redirections
{
    public class RedirectionTask
    {
        private static ManualResetEventSlim signal;

        private Redirection redirection;
        //--------------------------------------------------------------------------------
        public Redirection Redirection { set { redirection = value; } }

        //--------------------------------------------------------------------------------
        public RedirectionTask()
        {
        }
    }
}
