using System.Threading;
using System.Threading.Tasks;

namespace Game.LevelEnd
{
    /// <summary>
    /// Where the level end's continuations run.
    /// </summary>
    public static class UnityMessage
    {
        /// <summary>
        /// The scheduler of the calling thread's synchronization context, or the current one when
        /// the thread has none.
        /// </summary>
        public static TaskScheduler FromSynchronizationContext =>
            SynchronizationContext.Current != null ? TaskScheduler.FromCurrentSynchronizationContext() : TaskScheduler.Current;
    }
}
