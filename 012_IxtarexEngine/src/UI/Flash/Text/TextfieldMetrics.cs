using Ixtarex.Engine.UI.Flash.Geom;

namespace Ixtarex.Engine.UI.Flash.Text
{
    /// <summary>
    /// What a text field knows of its text: the text as set, and the sizes, line count and scroll
    /// limits last read from its native field (a Textfield refreshes them before it answers).
    /// Bound is in display units.
    /// </summary>
    public class TextfieldMetrics
    {
        public TextfieldMetrics(ref TextFormat textFormat)
        {
            this.TextFormat = textFormat;
        }

        /// <summary>
        /// The format the field had when the metrics were made.
        /// </summary>
        public TextFormat TextFormat { get; private set; }

        public string Text { get; set; }

        public string HtmlText { get; set; }

        public int Length { get; set; }

        public int NumLines { get; set; }

        public int Width { get; set; }

        public int TextWidth
        {
            get { return this.Width; }
        }

        public int TextHeight { get; set; }

        public int MaxHScroll { get; set; }

        public int MaxVScroll { get; set; }

        public Rectangle Bound { get; set; }

        public TextLineMetrics[] LineMetrics { get; set; }

        public Rectangle[] CharBoundaries { get; set; }

        /// <summary>
        /// Whether the on-screen keyboard is up for this field.
        /// </summary>
        public bool OnKeyboard { get; set; }
    }
}
