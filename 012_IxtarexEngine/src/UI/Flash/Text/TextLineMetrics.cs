/*
 * Read-only measures of one line of text: ascent, descent, position, size, a character index and a
 * character count. No member of the struct writes the fields, so a new instance has every value at
 * zero. A text field's metrics return these in its LineMetrics array.
 */
using System.ComponentModel;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;

namespace Ixtarex.Engine.UI.Flash.Text
{
    [StructLayout(LayoutKind.Sequential, CharSet = CharSet.Unicode, Pack = 1)]
    [TypeConverter(typeof(ExpandableObjectConverter))]
    public struct TextLineMetrics
    {
        public float Ascent
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
            {
                return this.ascent;
            }
        }

        public float Descent
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
            {
                return this.descent;
            }
        }

        public float X
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
            {
                return this.x;
            }
        }

        public float Y
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
            {
                return this.y;
            }
        }

        public float Width
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
            {
                return this.width;
            }
        }

        public float Height
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
            {
                return this.height;
            }
        }

        public int CharIndex
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
            {
                return this.charIndex;
            }
        }

        public int CharCount
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
            {
                return this.charCount;
            }
        }

        /// <summary>
        /// The declared order fixes the layout: six floats, then two ints, 32 bytes in all with
        /// Pack set to 1.
        /// </summary>
        private float ascent;

        private float descent;

        private float x;

        private float y;

        private float width;

        private float height;

        private int charIndex;

        private int charCount;
    }
}
