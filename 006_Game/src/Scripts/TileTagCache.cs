/*
 * Component holding a string-to-string dictionary, created empty in the constructor so it is not
 * null afterward; no member of the class reads or writes it.
 */
namespace Game.Scripts
{
    using System.Collections.Generic;
    using System.Runtime.CompilerServices;
    using Ixtarex.Aspects;
    using Ixtarex.Engine;

    internal class TileTagCache : Component
    {
        private Dictionary<string, string> tagCache;

        [MethodImpl(MethodImplOptions.NoInlining)]
        public TileTagCache()
        {
            this.tagCache = new Dictionary<string, string>();
        }
    }
}
