using System.Threading.Tasks;

namespace Ixtarex.Engine
{
    public static class WorldExtension
    {
        /// <summary>
        /// Fire-and-forget: async void returns nothing to await, so callers cannot see when the
        /// task finishes or whether it failed.
        /// </summary>
        public static async void RunOnWorld(this Task asyncTask, World world)
        {
            await asyncTask;
        }
    }
}
