using System.Threading.Tasks;

namespace Game.LevelEnd
{
    /// <summary>
    /// Waits of the level end's content.
    /// </summary>
    public static class Content
    {
        public static Task WaitForMilliseconds(int milliseconds) => Task.Delay(milliseconds);
    }
}
