/*
 * Keeps a dynamic text field's text within its bounds after editing, in one of three ways chosen
 * by the field's AntiSpillType. One way shrinks the font. The other two scroll sideways and then
 * scale the field, one to fit the text that is too wide and one to fill the field when the text is
 * too narrow. Process is the only public entry, and it does nothing for fields that are not
 * dynamic. Every test allows SpillSpaceBuffer beyond the width of the bounds.
 */
using System;
using System.Diagnostics;
using System.Runtime.CompilerServices;
using Ixtarex.Engine.UI.Flash.Geom;

namespace Ixtarex.Engine.UI.Flash.Text
{
    public class AntiSpill
    {
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static void Process(Textfield tf)
        {
            if (tf.TextfieldType == TextfieldType.Dynamic)
            {
                AntiSpill.tfRef = tf;
                if (tf.AntiSpillType == AntiSpillType.FontReducing)
                {
                    AntiSpill.ReduceFont(tf);
                }
                else
                {
                    if (tf.AntiSpillType == AntiSpillType.Expanding)
                    {
                        AntiSpill.Expand(tf);
                    }
                    else
                    {
                        AntiSpill.Squeeze(tf);
                    }
                }
            }
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private static void Squeeze(Textfield tf)
        {
            Rectangle bounds = tf.Bounds;
            TextfieldMetrics textMetrics = tf.TextMetrics;
            float textWidth = textMetrics.Width;
            float paddedWidth = bounds.Width + SpillSpaceBuffer;
            // The text counts as too wide when its width is above the floor of the padded width.
            // Example: bounds 100.6 wide give 105.6, floored to 105, so a text 105.5 wide is
            // squeezed.
            bool tooWide = textMetrics.Width > System.Math.Floor((double)paddedWidth);
            while (tooWide)
            {
                // The field scrolls one step at a time first, reading the width again after each
                // step. Only at MaxHScroll does it scale down to the padded width over the text
                // width and stop; for example, 105 / 110 gives a scale of about 0.95.
                if (tf.HScroll < textMetrics.MaxHScroll)
                {
                    Textfield textfield = tf;
                    int hscroll = textfield.HScroll;
                    textfield.HScroll = hscroll + 1;
                }
                else
                {
                    tf.ScaleX = paddedWidth / textWidth;
                    break;
                }
                textWidth = tf.TextMetrics.Width;
                tooWide = (textWidth > System.Math.Floor((double)(bounds.Width + SpillSpaceBuffer)));
            }
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private static void Expand(Textfield tf)
        {
            Rectangle bounds = tf.Bounds;
            TextfieldMetrics textMetrics = tf.TextMetrics;
            double textWidth = textMetrics.Width;
            double paddedWidth = (double)(bounds.Width + SpillSpaceBuffer);
            // Nothing happens when the floors of the text width and the padded width are about
            // equal.
            if (!Mathf.Approximately((float)System.Math.Floor(textWidth), (float)System.Math.Floor(paddedWidth)))
            {
                // The limit here is the field's current ScaleX times the padded width, floored.
                // For example, ScaleX 1 with bounds 100 gives 105, so a text 80 wide counts as too
                // narrow.
                bool tooNarrow = textMetrics.Width < (int)((float)System.Math.Floor((double)tf.ScaleX * paddedWidth));
                while (tooNarrow)
                {
                    // The field scrolls back toward zero first, and sets the scale only once the
                    // scroll reaches zero.
                    if (tf.HScroll > 0)
                    {
                        Textfield textfield = tf;
                        int hscroll = textfield.HScroll;
                        textfield.HScroll = hscroll - 1;
                    }
                    else
                    {
                        // Example: text 80 wide with bounds 100 gives (80 + 1) / 105, a scale of
                        // about 0.77.
                        tf.ScaleX = (textMetrics.Width + 1) / (bounds.Width + SpillSpaceBuffer);
                        break;
                    }
                    tooNarrow = (textMetrics.Width < System.Math.Floor((double)(tf.ScaleX * paddedWidth)));
                }
            }
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private static void ReduceFont(Textfield tf)
        {
            Rectangle bounds = tf.Bounds;
            TextfieldMetrics textMetrics = tf.TextMetrics;
            float textWidth = textMetrics.Width;
            float textHeight = textMetrics.TextHeight;
            float paddedWidth = bounds.Width + SpillSpaceBuffer;
            // The font shrinks while the text is wider than the padded width or taller than the
            // bounds, and the size is still above zero.
            bool shouldShrink = (textWidth > paddedWidth || textHeight > bounds.Height) && tf.TextFormat.Size > 0;
            while (shouldShrink)
            {
                TextFormat textFormat = tf.TextFormat;
                // The size drops one step per pass, and the format is assigned back through the
                // setter, which sends the new size to the native field before the width and height
                // are read again.
                textFormat.Size--;
                tf.TextFormat = textFormat;
                textWidth = tf.TextMetrics.Width;
                textHeight = tf.TextMetrics.TextHeight;
                shouldShrink = ((textWidth > paddedWidth || textHeight > bounds.Height) && textFormat.Size > 0);
            }
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public AntiSpill()
        {
        }

        /// <summary>
        /// How far, in the units of the bounds, text may run past the width before it counts as
        /// spilling.
        /// </summary>
        public const float SpillSpaceBuffer = 5f;

        private static Textfield tfRef;
    }
}
