using System;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;

namespace Ixtarex.Engine.UI.Flash.Text
{
    /// <summary>
    /// Passes a glyph transform array to the native side as a count plus the address of pinned
    /// memory, pinned until the call that passes it frees the pin.
    /// </summary>
    [StructLayout(LayoutKind.Sequential, CharSet = CharSet.Unicode, Pack = 1)]
    internal struct GlyphTransformList
    {
        [MethodImpl(MethodImplOptions.NoInlining)]
        public GlyphTransformList(GlyphTransform[] transforms)
        {
            this.length = transforms.Length;
            // The array is pinned so its address stays fixed while native code reads it. A null
            // array throws on Length.
            this.glyphTransformPtr = (this.pin = GCHandle.Alloc(transforms, GCHandleType.Pinned)).AddrOfPinnedObject();
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public GlyphTransformList(GlyphTransformWrapper[] transforms)
        {
            // Values are copied, so later edits to a wrapper don't reach this list.
            GlyphTransform[] array = new GlyphTransform[transforms.Length];
            for (int i = 0; i < array.Length; i++)
            {
                if (transforms[i] != null)
                {
                    array[i] = transforms[i].Transform;
                }
                else
                {
                    // Null wrappers become identity transforms.
                    array[i] = GlyphTransform.Identity;
                }
            }
            this.length = transforms.Length;
            this.glyphTransformPtr = (this.pin = GCHandle.Alloc(array, GCHandleType.Pinned)).AddrOfPinnedObject();
        }

        public int length;

        public IntPtr glyphTransformPtr;

        /// <summary>
        /// The pin of the array, freed once the native side has read it; it lies after the two
        /// fields the native side reads.
        /// </summary>
        internal GCHandle pin;
    }
}
