namespace Game.Labels
{
    using Ixtarex.Aspects;
    using Ixtarex.Engine;

    /// <summary>
    /// Adds a Text LabelElement definition to a Label.
    /// </summary>
    [Component("Labels/Label text", false)]
    public class LabelText : LabelElement, IFastAccess
    {
        /// <summary>
        /// Defaults until set are empty text, font size 40 and no outline. The setters store any
        /// value unchecked, including null text or a non-positive size.
        /// </summary>
        string text = "";
        int fontSize = 40;
        bool withOutline = false;

        /// <summary>
        /// Sets the text.
        /// </summary>
        public string Text { set => this.text = value; }

        /// <summary>
        /// Sets the text color.
        /// </summary>
        public Color32 TextColor { set; private get; } = Color32.White;

        /// <summary>
        /// The alpha of the text color.
        /// </summary>
        public byte Alpha
        {
            get => this.TextColor.A;
            set
            {
                var color = this.TextColor;
                color.A = value;
                this.TextColor = color;
            }
        }

        /// <summary>
        /// Sets the font size.
        /// </summary>
        public int FontSize { set => this.fontSize = value; }

        /// <summary>
        /// Sets the outline.
        /// </summary>
        public bool WithOutline { set => this.withOutline = value; }

        /// <summary>
        /// Sets the color of the outline.
        /// </summary>
        public Color32 OutlineColor { set; private get; } = Color32.Black;
    }
}
