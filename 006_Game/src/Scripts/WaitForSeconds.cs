using System;
using System.Runtime.CompilerServices;
using System.Threading.Tasks;

namespace Game.Scripts
{
    /// <summary>
    /// A wait of some seconds, to be awaited.
    /// </summary>
    public class WaitForSeconds
    {
        public float Seconds { get; }

        public WaitForSeconds(float seconds)
        {
            Seconds = seconds;
        }

        public TaskAwaiter GetAwaiter() => Task.Delay(TimeSpan.FromSeconds(Seconds)).GetAwaiter();
    }
}
