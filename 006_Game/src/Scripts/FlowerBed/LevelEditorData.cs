/*
 * Holds a butterflies count; ButterfliesCount is write-only and stores the value straight into a
 * private field with no range check.
 */
using System.Diagnostics;

namespace Game.Scripts.FlowerBed
{
    public class LevelEditorData
    {
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private int butterfliesCount;

        public int ButterfliesCount
        {
            set
            {
                butterfliesCount = value;
            }
        }
    }
}
