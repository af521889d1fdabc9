/*
 * Keeps two static flags and a static field shared by all code in the process; instances carry no
 * state of their own.
 */
using System.Runtime.CompilerServices;

namespace UserInterface
{
    public class NoInternetHandler
    {
        private static bool isTaskCancelled;

        /// <summary>
        /// Anyone may read this, but only this class may set it, unlike IsExitAvailable, which any
        /// caller may set.
        /// </summary>
        public static bool HandlingInProgress
        {
            get;
            [MethodImpl(MethodImplOptions.NoInlining)]
            private set;
        }

        public static bool IsExitAvailable
        {
            get;
            [MethodImpl(MethodImplOptions.NoInlining)]
            set;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public NoInternetHandler()
        {
        }
    }
}
