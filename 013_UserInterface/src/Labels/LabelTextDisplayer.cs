/*
 * Builds a non-interactive Textfield from a LabelText with its font, size, color, spacing,
 * alignment and line width. It adds an optional light or dark stroke filter and sets a position
 * relative to the parent rect. It scales from the label's reference resolution to the texture
 * size. Afterwards it only raises updates when properties other than Visible change; the textfield
 * itself is not rebuilt.
 */
using System.Drawing;
using System.Runtime.CompilerServices;
using Game.Labels;
using Ixtarex.Engine.UI.Flash.Display;
using Ixtarex.Engine.UI.Flash.Events;
using Ixtarex.Engine.UI.Flash.Text;
using Font = Ixtarex.Engine.Text.Font;
using Ixtarex.Engine;

namespace UserInterface.Labels
{
    public class LabelTextDisplayer : LabelElementDisplayer
    {
        private readonly LabelText labelText;
        private readonly Textfield textfield;

        public override LabelElement LabelElement
        {
            [MethodImpl(MethodImplOptions.NoInlining)] get => labelText;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public LabelTextDisplayer(LabelText labelText, int textureWidth, int textureHeight)
        {
            this.labelText = labelText;
            textfield = new Textfield();

            var knownFonts = Game.Services.Game.LocalizedFontRegistry.KnownFonts;
            string defaultFont = Game.Components.GameHelpers.Helpers.Configuration.DefaultFont;
            
            // The label's own font is used if registered, else the configured default if
            // registered, else the device font.
            if(knownFonts.Contains(labelText.Font)) textfield.setFormat(labelText.Font);
            else textfield.setFormat(knownFonts.Contains(defaultFont) ? defaultFont : Font.DEVICE_FONT);

            textfield.defaultTextFormat.size = labelText.Size;
            textfield.defaultTextFormat.color = labelText.Color;
            textfield.defaultTextFormat.leading = labelText.LineSpacing;
            textfield.wordWrap = true;
            textfield.mouseWheelEnabled = false;
            textfield.mouseEnabled = false;
            textfield.multiline = false;
            textfield.selectable = false;
            textfield.autoSize = AutoSize.LEFT;
            textfield.text = labelText.Text;
            textfield.defaultTextFormat.align = labelText.Align;
            textfield.width = labelText.LineWidth;

            if(labelText.Stroke != Stroke.None)
            {
                Stroke stroke;
                switch(labelText.Stroke)
                {
                    case Stroke.LIGHT:
                        stroke = Stroke.LIGHT;
                        break;
                    case Stroke.DARK:
                        stroke = Stroke.DARK;
                        break;
                    // Any stroke value other than LIGHT or DARK returns from the constructor here,
                    // skipping positioning, scaling, the first update and the PropertyChanged
                    // subscription.
                    default: return;
                }

                textfield.filters = Stroke.Of(stroke);
            }

            Point position = new Point((int) labelText.X, (int) labelText.Y);
            Rect parentRect = labelText.ParentRect;
            // Coordinates become relative to the parent rect: label X 130 with parent X 100 gives
            // x = 30.
            textfield.x = position.X - parentRect.X;
            textfield.y = position.Y - parentRect.Y;
            // Scale is texture size over reference size on each axis, e.g. a 512-wide texture
            // against a 1024-wide reference gives 0.5.
            textfield.Scale(textureWidth / (float) labelText.ReferenceResolution.Width,
                textureHeight / (float) labelText.ReferenceResolution.Height);

            InvokeUpdated();
            
            labelText.PropertyChanged += LabelTextPropertyChanged;
        }
        
        [MethodImpl(MethodImplOptions.NoInlining)]
        protected override void Dispose(bool disposing) { }
        
        [MethodImpl(MethodImplOptions.NoInlining)]
        private void LabelTextPropertyChanged(Ixtarex.Engine.Component sender, string propertyName)
        {
            // Visible changes are excluded; any other property change asks the owner to redraw.
            if(!string.Equals(propertyName, nameof(LabelText.Visible)))
                InvokeUpdated();
        }
    }
}
