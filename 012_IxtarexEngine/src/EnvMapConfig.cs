/*
 * Implements IEnvMapConfig with no state; IBLManagerComponent creates one static instance and
 * shares it.
 */
using System.Runtime.CompilerServices;

namespace Ixtarex.Engine
{
    public class EnvMapConfig : IEnvMapConfig
    {
        [MethodImpl(MethodImplOptions.NoInlining)]
        public EnvMapConfig()
        {
        }
    }
}
