using System;

namespace UserInterface.Labels
{
    /// <summary>
    /// Runs a piece of label work for its owner (a label, a displayer or the label system).
    /// </summary>
    public static class DispatchWorkItem
    {
        /// <summary>
        /// Runs the work now, on the calling thread.
        /// </summary>
        public static void ExecuteImmediately(object owner, Action work)
        {
            work();
        }
    }
}
