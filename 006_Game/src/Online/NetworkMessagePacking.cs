using System;
using System.Threading.Tasks;

namespace Game.Online
{
    /// <summary>
    /// Reads what the game server answered.
    /// </summary>
    public static class NetworkMessagePacking
    {
        /// <summary>
        /// The answer as parse reads it; default when there was no answer.
        /// </summary>
        public static Task<T> Unpack<T>(NetworkMessage message, Func<NetworkMessage, T> parse)
        {
            return Task.FromResult(message == null ? default(T) : parse(message));
        }
    }
}
