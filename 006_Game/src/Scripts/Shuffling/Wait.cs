using System.Collections;
using Ixtarex.Engine;

namespace Game.Scripts.Shuffling
{
    /// <summary>
    /// Waits a coroutine yields: Seconds waits that many seconds of the game's clock.
    /// </summary>
    public static class Wait
    {
        public static IEnumerator Seconds(float seconds)
        {
            for (float left = seconds; left > 0; left -= Time.DeltaTime)
                yield return null;
        }
    }
}
