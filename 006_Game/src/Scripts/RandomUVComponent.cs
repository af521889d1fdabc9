/*
 * On activation, sets the material's texture offset to one entry of UvOffsets, chosen by
 * OffsetIndex wrapped into the list's range.
 */
using System.Collections.Generic;
using Ixtarex.Engine;

namespace Game.Scripts
{
    [Component("Scripts/Random UV")]
    class RandomUvComponent : Component
    {
        public List<Vector2> UvOffsets { set; private get; }

        public MaterialComponent Material { set; private get; }
        public int OffsetIndex { set { _offsetIndex = value; } }
        
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public override void OnActivate()
        {
            // Wraps the index, e.g. 5 with 3 offsets gives 2. The list must not be empty.
            _offsetIndex = _offsetIndex % UvOffsets.Count;
            Material.TextureOffset = UvOffsets[_offsetIndex];
        }

        private int _offsetIndex;
    }
}
