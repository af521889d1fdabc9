/*
 * Holds one GlyphTransform inside a class, so callers can share it and set its nine values one at
 * a time. Each component setter copies the stored struct, changes one field and writes the whole
 * copy back through Transform, so the other eight values are kept. Textfield reads Transform when
 * it sends glyph transforms to the native side, and uses Identity for slots that hold no wrapper.
 */
using System.Runtime.CompilerServices;

namespace Ixtarex.Engine.UI.Flash.Text
{
    public class GlyphTransformWrapper
    {
        /// <summary>
        /// The component properties have setters only; to read a value, go through Transform.
        /// </summary>
        public float X
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            set
            {
                // Example: setting X to 5 on a new wrapper gives Identity with X at 5, while the
                // scales and alpha stay at 1.
                GlyphTransform glyphTransform = this.transform;
                glyphTransform.X = value;
                this.Transform = glyphTransform;
            }
        }

        public float Y
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            set
            {
                GlyphTransform glyphTransform = this.transform;
                glyphTransform.Y = value;
                this.Transform = glyphTransform;
            }
        }

        public float Z
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            set
            {
                GlyphTransform glyphTransform = this.transform;
                glyphTransform.Z = value;
                this.Transform = glyphTransform;
            }
        }

        public float RotationX
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            set
            {
                GlyphTransform glyphTransform = this.transform;
                glyphTransform.RotationX = value;
                this.Transform = glyphTransform;
            }
        }

        public float RotationY
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            set
            {
                GlyphTransform glyphTransform = this.transform;
                glyphTransform.RotationY = value;
                this.Transform = glyphTransform;
            }
        }

        public float Rotation
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            set
            {
                GlyphTransform glyphTransform = this.transform;
                glyphTransform.Rotation = value;
                this.Transform = glyphTransform;
            }
        }

        public float ScaleX
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            set
            {
                GlyphTransform glyphTransform = this.transform;
                glyphTransform.ScaleX = value;
                this.Transform = glyphTransform;
            }
        }

        public float ScaleY
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            set
            {
                GlyphTransform glyphTransform = this.transform;
                glyphTransform.ScaleY = value;
                this.Transform = glyphTransform;
            }
        }

        public float Alpha
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            set
            {
                GlyphTransform glyphTransform = this.transform;
                glyphTransform.Alpha = value;
                this.Transform = glyphTransform;
            }
        }

        /// <summary>
        /// Assigning Transform replaces all nine values at once. Because GlyphTransform is a
        /// struct, reading it returns a copy, so changing the result does not change the wrapper.
        /// </summary>
        public GlyphTransform Transform
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
            {
                return this.transform;
            }
            [MethodImpl(MethodImplOptions.NoInlining)]
            set
            {
                this.transform = value;
            }
        }

        /// <summary>
        /// A new wrapper starts at Identity because of the field initialiser.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public GlyphTransformWrapper()
        {
        }

        /// <summary>
        /// The given transform is stored as it is, even with zero scale or alpha.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public GlyphTransformWrapper(GlyphTransform transform)
        {
            this.transform = transform;
        }

        /// <summary>
        /// Starts at Identity, not at the all-default struct, whose scales and alpha would be zero.
        /// </summary>
        private GlyphTransform transform = GlyphTransform.Identity;
    }
}
