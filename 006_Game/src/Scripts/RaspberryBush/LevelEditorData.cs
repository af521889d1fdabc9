/*
 * Stores a spawn total that outside code can write but not read back. The backing field is hidden
 * from debugger variable views.
 */
using System.Diagnostics;
using Ixtarex.Aspects;
using Ixtarex.Util;
using Ixtarex.Engine;

namespace Game.Scripts.RaspberryBush
{
    public class LevelEditorData
    {
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private int spawnTotal;

        public int SpawnTotal
        {
            set => spawnTotal = value;
        }
    }
}
