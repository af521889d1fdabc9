/*
 * Wraps a native text field as a Flash-style display object. Most options pass straight to the
 * NativeTextfield, while the text, format and sizes are also kept on the managed side, with the
 * measures in a TextfieldMetrics object. Setting Text or a format marks the field for formatting.
 * FormatText then writes the text to the native field and sizes it, and DoDisplay runs it before
 * drawing if it is still pending. Measures are read back from the native field on demand. Tap and
 * focus handlers drive the keyboard and the anti-spill pass.
 */
using Ixtarex.Aspects;
using Ixtarex.Engine.UI.Flash.Display;
using Ixtarex.Engine.UI.Flash.Events;
using Ixtarex.Engine.UI.Flash.Filters;
using Ixtarex.Engine.UI.Flash.Geom;
using Ixtarex.Logs;
using Ixtarex.Templates;
using Ixtarex.Util;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Runtime.CompilerServices;
namespace Ixtarex.Engine.UI.Flash.Text
{
    [TypeConverter(typeof(ExpandableObjectConverter))]
    [UIControl("TextField", false)]
    public partial class Textfield : InteractiveObject, IFastAccess
    {
        [Category("TextFormat")]
        public Color32 TextColor32
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            set
            {
                // Each format setter builds a new TextFormat from the current one with one value
                // replaced, then assigns it through TextFormat, which clears the focus flag and
                // sends the values to the native field.
                this.TextFormat = new TextFormat(this.TextFormat.Font, this.TextFormat.Size, value, this.TextFormat.Align, this.TextFormat.VAlign, this.TextFormat.Leading, this.TextFormat.Letterspacing);
            }
        }

        [Category("TextFormat")]
        public uint TextColor
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            set
            {
                this.TextFormat = new TextFormat(this.TextFormat.Font, this.TextFormat.Size, value, this.TextFormat.Align, this.TextFormat.VAlign, this.TextFormat.Leading, this.TextFormat.Letterspacing);
            }
        }

        [Category("TextFormat")]
        public string FontName
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            set
            {
                // A null name is replaced with an empty string before the format is built.
                this.TextFormat = new TextFormat(value ?? string.Empty, this.TextFormat.Size, this.TextFormat.Color, this.TextFormat.Align, this.TextFormat.VAlign, this.TextFormat.Leading, this.TextFormat.Letterspacing);
            }
        }

        [Category("TextFormat")]
        public int FontSize
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            set
            {
                this.TextFormat = new TextFormat(this.TextFormat.Font, value, this.TextFormat.Color, this.TextFormat.Align, this.TextFormat.VAlign, this.TextFormat.Leading, this.TextFormat.Letterspacing);
            }
        }

        [ForceEnumList(ForceEnumListAttribute.ViewTypes.DropDown)]
        [Category("TextFormat")]
        public TextFormatAlign Align
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            set
            {
                this.TextFormat = new TextFormat(this.TextFormat.Font, this.TextFormat.Size, this.TextFormat.Color, value, this.TextFormat.VAlign, this.TextFormat.Leading, this.TextFormat.Letterspacing);
            }
        }

        [Category("TextFormat")]
        [ForceEnumList(ForceEnumListAttribute.ViewTypes.DropDown)]
        public TextFormatVAlign VAlign
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            set
            {
                this.TextFormat = new TextFormat(this.TextFormat.Font, this.TextFormat.Size, this.TextFormat.Color, this.TextFormat.Align, value, this.TextFormat.Leading, this.TextFormat.Letterspacing);
            }
        }

        [Category("TextFormat")]
        public int Leading
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            set
            {
                this.TextFormat = new TextFormat(this.TextFormat.Font, this.TextFormat.Size, this.TextFormat.Color, this.TextFormat.Align, this.TextFormat.VAlign, value, this.TextFormat.Letterspacing);
            }
        }

        [Category("TextFormat")]
        public int LetterSpacing
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            set
            {
                this.TextFormat = new TextFormat(this.TextFormat.Font, this.TextFormat.Size, this.TextFormat.Color, this.TextFormat.Align, this.TextFormat.VAlign, this.TextFormat.Leading, value);
            }
        }

        [Category("TextOptions")]
        public bool DisplayAsPassword
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            set
            {
                // These option setters write only to the native field; no managed copy is kept,
                // and most of them have no getter.
                this.nativeTextfield.DisplayAsPassword = value;
            }
        }

        [Category("TextOptions")]
        public bool Multiline
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            set
            {
                this.nativeTextfield.Multiline = value;
            }
        }

        [Category("TextOptions")]
        public bool WordWrap
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            set
            {
                this.nativeTextfield.WordWrap = value;
            }
        }

        /// <summary>
        /// The value is kept on the managed side and read by AntiSpill.Process to choose how text
        /// that spills over is handled.
        /// </summary>
        [ForceEnumList(ForceEnumListAttribute.ViewTypes.DropDown)]
        [Category("TextOptions")]
        public AntiSpillType AntiSpillType
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
            {
                return this.antiSpillType;
            }
            [MethodImpl(MethodImplOptions.NoInlining)]
            set
            {
                this.antiSpillType = value;
            }
        }

        [Category("TextOptions")]
        public string Restrict
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            set
            {
                this.nativeTextfield.Restrict = value;
            }
        }

        [Category("TextOptions")]
        public int MaxChars
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            set
            {
                this.nativeTextfield.MaxChars = value;
            }
        }

        [Category("TextOptions")]
        public int MaxLines
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
            {
                // MaxLines is read from the native field, and DeactivateHandler compares it with
                // the line count.
                return this.nativeTextfield.MaxLines;
            }
            [MethodImpl(MethodImplOptions.NoInlining)]
            set
            {
                this.nativeTextfield.MaxLines = value;
            }
        }

        [ForceEnumList(ForceEnumListAttribute.ViewTypes.DropDown)]
        [Category("TextOptions")]
        public GridFitType GridFitType
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            set
            {
                // The cast relies on the managed and native enums having matching values; the same
                // holds for TextfieldType below.
                this.nativeTextfield.GridFitType = (NativeTextfieldGridFitType)value;
            }
        }

        [Category("TextOptions")]
        [ForceEnumList(ForceEnumListAttribute.ViewTypes.DropDown)]
        public TextfieldType TextfieldType
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
            {
                return (TextfieldType)this.nativeTextfield.TextfieldType;
            }
            [MethodImpl(MethodImplOptions.NoInlining)]
            set
            {
                this.nativeTextfield.TextfieldType = (NativeTextfieldType)value;
            }
        }

        public StyleSheet StyleSheet
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            set
            {
                // The change handler moves from the old sheet to the new one, so the field reacts
                // only to the sheet it currently holds. Assigning null detaches it.
                if (this.styleSheet != null)
                {
                    this.styleSheet.InnerChanged -= this.UpdateStyleSheet;
                }
                this.styleSheet = value;
                if (this.styleSheet != null)
                {
                    this.styleSheet.InnerChanged += this.UpdateStyleSheet;
                }
                this.UpdateStyleSheet();
            }
        }

        [Browsable(false)]
        public TextFormat TextFormat
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
            {
                return this.textFormat;
            }
            [MethodImpl(MethodImplOptions.NoInlining)]
            set
            {
                // Assigning a format also clears the focus flag, so the next tap runs the focus
                // path of TouchTapHandler again.
                this.hasFocus = false;
                this.SetTextFormat(value);
            }
        }

        public string HtmlText
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
            {
                // The getter returns the metrics copy, which the setter updates last.
                return this.metrics.HtmlText;
            }
            [MethodImpl(MethodImplOptions.NoInlining)]
            set
            {
                // FormatText runs here only if a change is already pending, because this setter
                // does not set formatText itself.
                this.nativeTextfield.HtmlText = value;
                this.FormatText();
                this.metrics.HtmlText = value;
            }
        }

        [DefaultValue("Text")]
        public virtual string Text
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
            {
                return this.nativeTextfield.Text;
            }
            [MethodImpl(MethodImplOptions.NoInlining)]
            set
            {
                // A null value is logged and replaced: with a visible marker in development builds
                // and an empty string elsewhere, so this setter never passes null on.
                if (value == null)
                {
                    Log.Error("Set Textfield.Text to null");
                    if (PlatformInfo.IsDevelopment)
                    {
                        value = ":null:";
                    }
                    else
                    {
                        value = string.Empty;
                    }
                }
                // Both flags are set before FormatText, so it writes this value instead of the
                // definition's first text. TextChanged is raised last, once the native field holds
                // the text.
                this.formatText = true;
                this.plainText = null;
                this.metrics.Text = value;
                this.nativeTextfield.Text = value;
                this.FormatText();
                this.OnTextChanged(new EventArgs());
            }
        }

        /// <summary>
        /// The lower-case members are Flash-style names that forward to the properties above.
        /// </summary>
        [Category("TextMetrics")]
        public string text { get { return Text; } set { Text = value; } }

        public string htmlText { get { return HtmlText; } set { HtmlText = value; } }

        public bool wordWrap { set { WordWrap = value; } }

        public bool multiline { get { return this.nativeTextfield.Multiline; } set { Multiline = value; } }

        public int Length
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
            {
                // Length returns the count last read into the metrics; unlike NumLines, it does
                // not refresh them first.
                return this.metrics.Length;
            }
        }

        [Category("TextMetrics")]
        public int NumLines
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
            {
                // Each read asks the native field again through UpdateMetrics; without a handle,
                // the stored values are returned.
                this.UpdateMetrics();
                return this.metrics.NumLines;
            }
        }

        [Category("TextMetrics")]
        public int TextWidth
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
            {
                this.UpdateMetrics();
                return this.metrics.Width;
            }
        }

        [Category("TextMetrics")]
        public int TextHeight
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
            {
                this.UpdateMetrics();
                return this.metrics.TextHeight;
            }
        }

        [Browsable(false)]
        public override float Width
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
            {
                // The native field keeps sizes 20 times larger, as integers. Example: a native
                // width of 2000 with scaleX 1 gives 100.
                return this.nativeTextfield.Width / 20f * this.scaleX;
            }
            [MethodImpl(MethodImplOptions.NoInlining)]
            set
            {
                // The value is always kept. Once a handle exists, it is written times 20 and
                // truncated, and scaleX is reset to 1. Example: 100.07 gives 2001.
                this.width = value;
                if (this.CanUpdateTextField)
                {
                    this.nativeTextfield.Width = (int)(value * 20f);
                    this.scaleX = 1f;
                }
            }
        }

        [Browsable(false)]
        public override float Height
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
            {
                return this.nativeTextfield.Height / 20f * this.scaleY;
            }
            [MethodImpl(MethodImplOptions.NoInlining)]
            set
            {
                // Same rule as Width, for the height and scaleY.
                this.height = value;
                if (this.CanUpdateTextField)
                {
                    this.nativeTextfield.Height = (int)(value * 20f);
                    this.scaleY = 1f;
                }
            }
        }

        [Browsable(false)]
        [Category("Filters")]
        [AllowNull(false)]
        public override Filter[] Filters
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            set
            {
                // Null becomes Filter.EmptyFilter, so base.Filters is never null after this
                // setter; assigning the same array again does nothing.
                if (value == null)
                {
                    value = Filter.EmptyFilter;
                }
                if (base.Filters != value)
                {
                    base.Filters = value;
                    // Only a native field with a handle is updated: its filters are cleared and
                    // rebuilt in array order.
                    if (this.nativeTextfield != null && this.nativeTextfield.Handler != IntPtr.Zero)
                    {
                        this.nativeTextfield.ClearFilters();
                        Filter[] array = value;
                        foreach (Filter filter in array)
                        {
                            // A BitmapFilter adds one colour matrix from its alpha colour. Any
                            // other filter is turned into a multiply-and-add colour transform for
                            // the current render target and this field.
                            BitmapFilter bitmapFilter = filter as BitmapFilter;
                            if (bitmapFilter != null)
                            {
                                Color32 alphaColor = bitmapFilter.AlphaColor;
                                this.nativeTextfield.AddColorMatrixFilter(alphaColor.R, alphaColor.G, alphaColor.B, alphaColor.A);
                            }
                            else
                            {
                                RenderTarget renderTarget = EngineConfig.Instance.RenderTarget;
                                ColorTransform colorTransform = filter.GetColorTransform(renderTarget, this);
                                Color32 mult = colorTransform.Mult;
                                Color32 addColor = colorTransform.Add;
                                this.nativeTextfield.AddColorMatrixFilter2(mult.R, mult.G, mult.B, mult.A, addColor.R, addColor.G, addColor.B, addColor.A);
                            }
                        }
                    }
                }
            }
        }

        [Category("TextMetrics")]
        public TextLineMetrics[] LineMetrics
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
            {
                return this.metrics.LineMetrics;
            }
        }

        [Category("TextMetrics")]
        public Rectangle[] CharBoundaries
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
            {
                return this.metrics.CharBoundaries;
            }
        }

        [ForceEnumList(ForceEnumListAttribute.ViewTypes.DropDown)]
        public NativeTextfield.SoftKeyboardType KeyboardType
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            set
            {
                this.nativeTextfield.KeyboardType = value;
            }
        }

        /// <summary>
        /// TextChanged handlers are kept in textChanged, and OnTextChanged runs them after each
        /// Text assignment.
        /// </summary>
        public event Textfield.TextChangedDelegate TextChanged
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            add
            {
                this.textChanged += value;
            }
            [MethodImpl(MethodImplOptions.NoInlining)]
            remove
            {
                this.textChanged -= value;
            }
        }

        public event Textfield.HyperlinkDelegate Hyperlink
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            add
            {
                this.hyperlink += value;
            }
            [MethodImpl(MethodImplOptions.NoInlining)]
            remove
            {
                this.hyperlink -= value;
            }
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public Textfield()
        {
            this.InitData();
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public Textfield(EditTextDefinition textDef)
        {
            // The definition's bounds and text are kept in the metrics, so they come first.
            this.metrics = new TextfieldMetrics(ref this.textFormat);
            this.TextDefinition = textDef;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private void Textfield_AddedToStage(object sender, EventArgs e)
        {
            // Registers the field with UIEventManager each time it is added to the stage; Dispose
            // removes it.
            UIEventManager.Instance.AddUITextField(this);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private void SetTextFormat(TextFormat tf)
        {
            // The format is stored first in every case, so TextFormat reads back the new value
            // even before a handle exists. Native values are written only once there is a handle
            // and the format is not null or empty.
            this.textFormat = tf;
            if (this.CanUpdateTextField && !TextFormat.IsNullOrEmpty(tf))
            {
                this.nativeTextfield.FontSize = tf.Size;
                this.nativeTextfield.LetterSpacing = tf.Letterspacing;
                this.nativeTextfield.Leading = tf.Leading;
                this.nativeTextfield.TextColor = (int)tf.Color.ToArgb();
                // The shadow colour is set to the same colour as the text.
                this.nativeTextfield.ShadowColor = (int)tf.Color.ToArgb();
            }
            // The font is looked up only when its name differs from the last one applied. A name
            // that UIEventManager does not know is logged, and the native font name is emptied.
            // fontName is updated even when there is no handle.
            if (tf.Font != this.fontName && this.CanUpdateTextField)
            {
                UIFont uifont = UIEventManager.Instance.GetUIFont(tf.Font);
                if (uifont != null)
                {
                    this.nativeTextfield.FontName = uifont.FontPath;
                }
                else
                {
                    Log.Error(string.Format("[Textfield]UIFont '{0}' not found", tf.Font));
                    this.nativeTextfield.FontName = "";
                }
            }
            this.fontName = tf.Font;
            if (this.CanUpdateTextField)
            {
                // These casts rely on matching values between the managed and native alignment
                // enums.
                this.nativeTextfield.NativeTextAlign = (NativeTextAlign)this.textFormat.Align;
                this.nativeTextfield.VAlign = (NativeTextfieldVAlign)this.textFormat.VAlign;
            }
            // While a style sheet is set, a positive size is also passed as the CSS size delta.
            if (tf.Size > 0 && this.styleSheet != null)
            {
                this.nativeTextfield.CSSStyleThemeFontSizeDelta = tf.Size;
            }
            // The work is left to the next FormatText call, which comes from Text, RecreateText,
            // DoDisplay or the definition setter.
            this.formatText = true;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public void SetGlyphTransforms(GlyphTransform[] glyphTransforms)
        {
            // Nothing is sent until the field has a handle; each call pins a new list for the
            // native call.
            if (base.Handler != IntPtr.Zero)
            {
                GlyphTransformList parameter = new GlyphTransformList(glyphTransforms);
                FlashEngineCalls.TextfieldSetGlyphTransform(base.Handler, parameter);
            }
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public void SetGlyphTransforms(GlyphTransformWrapper[] glyphTransforms)
        {
            if (base.Handler != IntPtr.Zero)
            {
                // Null slots in the wrapper array are sent as Identity.
                GlyphTransformList parameter = new GlyphTransformList(glyphTransforms);
                FlashEngineCalls.TextfieldSetGlyphTransform(base.Handler, parameter);
            }
        }

        private EditTextDefinition TextDefinition
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            set
            {
                // The native field is built from the definition first. The definition's bounds are
                // divided by 20; for example, an X1 of 200 gives 10.
                this.nativeTextfield = new NativeTextfield(value);
                this.metrics.Bound = new Rectangle(value.Bounds.X1 / 20f, value.Bounds.Y1 / 20f, value.Bounds.GetWidth() / 20f, value.Bounds.GetHeight() / 20f);
                UISkinStyle.Apply(this.nativeTextfield, value);
                // With a layout, any alignment other than left is applied and left keeps the
                // native default. Without a layout, the field is set to left.
                if (value.FlashEditTextFlags.HAS_LAYOUT)
                {
                    ActionLine actionLine = value.FlashEditTextFlags.ALIGN.ConvertEnum<ActionLine>(true);
                    if (actionLine != ActionLine.ALIGN_LEFT)
                    {
                        this.nativeTextfield.NativeTextAlign = (NativeTextAlign)actionLine;
                    }
                }
                else
                {
                    this.nativeTextfield.NativeTextAlign = NativeTextAlign.ALIGN_LEFT;
                }
                TextFormat textFormat = new TextFormat();
                if (value.FlashEditTextFlags.HasTextColor)
                {
                    textFormat.Color = new Color32(value.TextColor.R, value.TextColor.G, value.TextColor.B, value.TextColor.A);
                }
                else
                {
                    // When the definition has no colour, the text is black in text mode and white
                    // otherwise.
                    textFormat.Color = (this.TextMode ? Color32.Black : Color32.White);
                }
                textFormat.Bold = value.FlashEditTextFlags.BOLD;
                textFormat.ToggleBold = value.FlashEditTextFlags.BOLD;
                textFormat.Italic = value.FlashEditTextFlags.ITALIC;
                textFormat.ToggleItalic = value.FlashEditTextFlags.ITALIC;
                // Example: a FONTHEIGHT of 240 gives 240 / 20 + 8 = 20, rounded to the nearest
                // whole number.
                textFormat.Size = Mathf.RoundToInt(value.FlashEditTextFlags.FONTHEIGHT / 20f + 8f);
                TextFormat textFormat2 = textFormat;
                // The display handle is created on the native field's handler, and the native side
                // is then told which handle owns it.
                this.CreateHandler(this.nativeTextfield.Handler, "Sprite", this.name, value.ClassName, this);
                FlashEngineCalls.UITextfieldSetHandlerInstance(this.nativeTextfield.Handler, base.Handler);
                // Either MULTILINE or WORDWRAP makes the field multiline.
                this.multiline = (value.FlashEditTextFlags.MULTILINE | value.FlashEditTextFlags.WORDWRAP);
                this.nativeTextfield.Multiline = (value.FlashEditTextFlags.MULTILINE || value.FlashEditTextFlags.WORDWRAP);
                this.nativeTextfield.WordWrap = value.FlashEditTextFlags.WORDWRAP;
                this.nativeTextfield.DisplayAsPassword = value.FlashEditTextFlags.PASSWORD;
                if (this.CanUpdateTextField)
                {
                    this.nativeTextfield.AutoHeight = value.FlashEditTextFlags.AUTOSIZE;
                }
                // autoHeight is kept even without a handle, so FormatText still sizes the height
                // from the text.
                this.autoHeight = value.FlashEditTextFlags.AUTOSIZE;
                this.nativeTextfield.Editable = !value.FlashEditTextFlags.NOEDIT;
                // An auto-height or word-wrapping field with no width gets 64000 native units of
                // width.
                if (this.autoHeight || this.nativeTextfield.WordWrap)
                {
                    if (this.nativeTextfield.Width <= 0)
                    {
                        this.nativeTextfield.Width = 64000;
                    }
                }
                // The metric bounds are reset to the native size divided by 20, at origin 0,0,
                // which replaces the position set from the definition above.
                this.metrics.Bound = new Rectangle(0f, 0f, this.nativeTextfield.Width / 20f, this.nativeTextfield.Height / 20f);
                // plainText is set before SetTextFormat and FormatText so that the first
                // formatting shows the definition's text.
                this.plainText = value.InitialText;
                this.SetTextFormat(textFormat2);
                this.FormatText();
                // The content handler is attached only after the first formatting, so a change
                // event raised by that write cannot clear plainText.
                this.nativeTextfield.ContentChanged += this.NativeTextfieldContentChanged;
                this.AddChildRaw(this.nativeTextfield, null);
            }
        }

        public Rectangle Bounds
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
            {
                // The metrics are refreshed first, although UpdateMetrics itself does not change
                // Bound.
                this.UpdateMetrics();
                return this.metrics.Bound;
            }
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private void InitData()
        {
            // The metrics come first because the native size is taken from their default bounds,
            // times 20.
            this.metrics = new TextfieldMetrics(ref this.textFormat);
            this.nativeTextfield = new NativeTextfield();
            this.nativeTextfield.Tag = this;
            this.nativeTextfield.Width = (int)(this.metrics.Bound.Width * 20f);
            this.nativeTextfield.Height = (int)(this.metrics.Bound.Height * 20f);
            this.nativeTextfield.MaxChars = 0;
            this.nativeTextfield.MaxLines = 0;
            this.nativeTextfield.ContentChanged += this.NativeTextfieldContentChanged;
            this.AddChildRaw(this.nativeTextfield, null);
            // The field can take focus, and its tap and added-to-stage handlers drive the keyboard
            // and the registration with UIEventManager.
            this.Focusable = true;
            base.TouchTap += this.TouchTapHandler;
            base.AddedToStage += this.Textfield_AddedToStage;
            this.UpdateStyleSheet();
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private void UpdateStyleSheet()
        {
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        internal void FormatText()
        {
            // Does nothing unless a change is pending; the flag is cleared at the end, so later
            // calls return at once.
            if (this.formatText)
            {
                // Initial definition text wins until the user edits the content or Text is set,
                // either of which clears plainText.
                this.nativeTextfield.Text = ((this.plainText != null) ? this.plainText : this.metrics.Text);
                bool autoHeight = this.autoHeight;
                if (autoHeight)
                {
                    // With auto height, the native height becomes the text height plus 2; for
                    // example, a text 300 high gives 302.
                    this.nativeTextfield.Height = this.metrics.TextHeight + 2;
                }
                this.height = this.nativeTextfield.Height;
                // When the native width is not negative and the field wraps or has no auto height,
                // the width is set to the metric text width times scaleX. Example: 4000 with
                // scaleX 0.5 gives 2000.
                if (this.nativeTextfield.Width > -1 && (this.nativeTextfield.WordWrap || !this.autoHeight))
                {
                    this.nativeTextfield.Width = (int)(this.metrics.TextWidth * this.scaleX);
                }
                this.formatText = false;
            }
        }

        /// <summary>
        /// The font scale or the language changed: the text is formatted again.
        /// </summary>
        internal override void RecreateText()
        {
            // The flag is set first because FormatText returns at once without it.
            this.formatText = true;
            this.FormatText();
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private void UpdateMetrics()
        {
            // Without a handle, the metrics keep the values they last had.
            if (this.CanUpdateTextField)
            {
                this.metrics.TextHeight = this.nativeTextfield.TextHeight;
                this.metrics.NumLines = this.nativeTextfield.NumLines;
                this.metrics.MaxHScroll = this.nativeTextfield.MaxHScroll;
                this.metrics.MaxVScroll = this.nativeTextfield.MaxVScroll;
                this.metrics.Width = this.nativeTextfield.TextWidth;
                this.metrics.Length = this.nativeTextfield.Length;
            }
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        internal override void DoDisplay(IntPtr renderHandler, DisplayParams displayParams)
        {
            // A pending format is applied before the frame is drawn.
            if (this.formatText)
            {
                this.FormatText();
            }
            // All ten slots are sent every frame, with Identity for a slot that has no wrapper, so
            // emptying a slot resets that glyph on the next draw.
            for (int i = 0; i < 10; i++)
            {
                int glyphTransformIndex = i;
                GlyphTransformWrapper glyphTransformWrapper = this.glyphTransformArray[glyphTransformIndex];
                if (glyphTransformWrapper != null)
                {
                    FlashEngineCalls.TextfieldSetGlyphTransform(base.Handler, glyphTransformIndex, glyphTransformWrapper.Transform);
                }
                else
                {
                    FlashEngineCalls.TextfieldSetGlyphTransform(base.Handler, glyphTransformIndex, GlyphTransform.Identity);
                }
            }
            // A render hook shared through DisplayObject is called with the render handler before
            // drawing, if one is set.
            SetRenderHandlerFunc rndHandlerFunc = Ixtarex.Engine.UI.Flash.Display.DisplayObject.rndHandlerFunc;
            if (rndHandlerFunc != null)
            {
                rndHandlerFunc(renderHandler);
            }
            // When scaleX or scaleY differs from 1, the parent matrix is read, SX and SY are
            // prepended, and the field draws with new parameters, which are freed afterwards.
            // Otherwise the parameters pass through unchanged.
            if ((double)System.Math.Abs(1f - this.scaleX) > 1.401298464324817E-45 || (double)System.Math.Abs(1f - this.scaleY) > 1.401298464324817E-45)
            {
                Matrix matrix = displayParams.ReadMatrix();
                matrix.Prepend(this.SX, 0f, 0f, this.SY, 0f, 0f);
                DisplayParams displayParams2 = DisplayParams.Create(ref matrix, displayParams.ReadColorTransform(), displayParams.Mask);
                this.nativeTextfield.Display(renderHandler, displayParams2);
                displayParams2.FreeMemory();
            }
            else
            {
                this.nativeTextfield.Display(renderHandler, displayParams);
            }
            // The render callback is cleared after every draw.
            FlashEngineCalls.TextfieldSetRenderCallback(base.Handler, IntPtr.Zero);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private void ActivateHandler(object sender, EventArgs e)
        {
            // Focus is taken only when the base does not block input.
            if (!base.BlocksInput)
            {
                this.metrics.OnKeyboard = true;
                this.hasFocus = true;
                this.nativeTextfield.ViewHasFocus = true;
            }
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private void DeactivateHandler(object sender, Ixtarex.Engine.UI.Flash.Events.Event e)
        {
            this.hasFocus = false;
            this.nativeTextfield.ViewHasFocus = false;
            if (this.multiline && this.MaxLines < this.metrics.NumLines)
            {
                int length = this.GetLine(this.MaxLines - 1).Length;
                if (length > 0)
                {
                    AntiSpill.Process(this);
                }
            }
            else
            {
                AntiSpill.Process(this);
            }
            if (this.PlatformEquals(Ixtarex.Engine.UI.Flash.Display.Platform.IPHONE))
            {
                NativeTextfield.SetFocus();
            }
            // OnKeyboard is cleared last, after anti-spill has run.
            this.metrics.OnKeyboard = false;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private void TouchTapHandler(object sender, TouchEventArgs touchEvent)
        {
            // The first tap on a field without focus marks the keyboard as on. On iPhone, focus
            // waits for the keyboard tap, which calls ActivateHandler; other platforms take focus
            // at once. The touch is then marked as not blocking input.
            if (!this.hasFocus)
            {
                this.metrics.OnKeyboard = true;
                if (this.PlatformEquals(Ixtarex.Engine.UI.Flash.Display.Platform.IPHONE))
                {
                    this.ResetMetrics();
                    UIEventManager instance = UIEventManager.Instance;
                    // ActivateHandler is added to OnKeyboardTapped on every such tap, while each
                    // removal takes out one copy.
                    instance.OnKeyboardTapped = (EventHandler)Delegate.Combine(instance.OnKeyboardTapped, new EventHandler(this.ActivateHandler));
                    this.nativeTextfield.OpenKeyboardView(false);
                }
                else
                {
                    this.hasFocus = true;
                    this.nativeTextfield.ViewHasFocus = true;
                }
                touchEvent.blocksInput = false;
                return;
            }
            // A tap on a focused field in text mode, on an iPad not in landscape, hooks
            // BlockEventHandler, which drops focus on the next blocked touch.
            if (base.TextMode && WgodConfig.RunningPlatform == iOS.IPAD && Accelerator.Instance.DeviceOrientation != DeviceOrientationMode.landscape)
            {
                TouchEventBlockManager instance2 = TouchEventBlockManager.Instance;
                instance2.OnBlockEvent = (EventHandler)Delegate.Combine(instance2.OnBlockEvent, new EventHandler(this.BlockEventHandler));
            }
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public override void Dispose()
        {
            // With no native field, or one already pending disposal, a queued DISPOSE event for
            // this object is taken off the queue; otherwise the native field is only marked as
            // pending.
            if (this.nativeTextfield == null || this.nativeTextfield.Pending_DISPOSE)
            {
                EventDispatcher.RemoveEventFromQueue(Ixtarex.Engine.UI.Flash.Events.Event.DISPOSE, this);
            }
            else
            {
                this.nativeTextfield.Pending_DISPOSE = true;
            }
            UIEventManager instance = UIEventManager.Instance;
            // Delegates compare by method and target, so removing a new delegate for
            // ActivateHandler takes out one earlier registration.
            instance.OnKeyboardTapped = (EventHandler)Delegate.Remove(instance.OnKeyboardTapped, new EventHandler(this.ActivateHandler));
            if (this.nativeTextfield != null) this.nativeTextfield.Dispose();
            // From here on, the native field, metrics and sheet are null, so members that reach
            // them must not be called after Dispose.
            this.nativeTextfield = null;
            this.metrics = null;
            this.styleSheet = null;
            UIEventManager.Instance.RemoveUITextField(this);
            base.Dispose();
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public override void InnerPropertyChanged(object innerObject)
        {
            // Only a field with a style sheet refreshes its CSS data on the native side.
            if (this.styleSheet != null)
            {
                this.nativeTextfield.UpdateCSSData();
            }
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private void NativeTextfieldContentChanged(object sender, EventArgs e)
        {
            // Clearing plainText makes the next FormatText write metrics.Text instead.
            this.plainText = null;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private void Textfield_KeyboardWillHide(object sender, KeyboardEventArgs e)
        {
            INativeTextfield.CallDefocus();
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private void RemoveKeyboardTappedHandler(object x)
        {
            UIEventManager instance = UIEventManager.Instance;
            instance.OnKeyboardTapped = (EventHandler)Delegate.Remove(instance.OnKeyboardTapped, new EventHandler(this.ActivateHandler));
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        void IFastAccess.SetFastValue(int token, int level, object value)
        {
            DoSetFastValue(token, level, value);
        }

        private AntiSpillType antiSpillType;

        private Textfield.TextChangedDelegate textChanged;

        private Textfield.HyperlinkDelegate hyperlink;

        /// <summary>
        /// The managed copy of size, text and measures; its constructor takes textFormat by
        /// reference.
        /// </summary>
        private TextfieldMetrics metrics;

        /// <summary>
        /// Protected so that derived fields can reach the native field directly; null after
        /// Dispose.
        /// </summary>
        protected NativeTextfield nativeTextfield;

        /// <summary>
        /// True while the field is treated as focused; cleared by a new format, by deactivation and
        /// by blocked touches.
        /// </summary>
        private bool hasFocus;

        private float height;

        /// <summary>
        /// Set from the definition's AUTOSIZE flag or from AutoSize; while it is set, FormatText
        /// sizes the height from the text.
        /// </summary>
        private bool autoHeight;

        private StyleSheet styleSheet;

        private static Dictionary<FastTokenKey, int> __FastAccessMap;

        private TextFormat textFormat;

        /// <summary>
        /// Set when the text or its format changed and FormatText has to run.
        /// </summary>
        private bool formatText;

        /// <summary>
        /// The movie's first text, shown until the user edits the content.
        /// </summary>
        private string plainText;

        /// <summary>
        /// The font name last applied, so that the same name is not looked up again.
        /// </summary>
        private string fontName;

        /// <summary>
        /// The slot count must match the loop bound in DoDisplay.
        /// </summary>
        private GlyphTransformWrapper[] glyphTransformArray = new GlyphTransformWrapper[10];

        /// <summary>
        /// The anti-spill that new fields of the UI controls take.
        /// </summary>
        public static AntiSpillType DefaultAntiSpill { get; set; }

        /// <summary>
        /// Whether the native field is there to take values (it has a handle).
        /// </summary>
        private bool CanUpdateTextField
        {
            get { return this.nativeTextfield != null && this.nativeTextfield.Handler != IntPtr.Zero; }
        }

        /// <summary>
        /// The metrics, refreshed from the native field.
        /// </summary>
        public TextfieldMetrics TextMetrics
        {
            get
            {
                this.UpdateMetrics();
                return this.metrics;
            }
        }

        /// <summary>
        /// How far the text is scrolled sideways, in steps up to the metrics' MaxHScroll.
        /// </summary>
        public int HScroll
        {
            get { return this.nativeTextfield.HScroll; }
            set { this.nativeTextfield.HScroll = value; }
        }

        /// <summary>
        /// The text of one line of the field.
        /// </summary>
        public string GetLine(int lineIndex)
        {
            // A null line from the native side becomes an empty string, so the length check in
            // DeactivateHandler gets 0.
            return this.nativeTextfield.GetLineText(lineIndex) ?? string.Empty;
        }

        /// <summary>
        /// Reads the metrics from the native field again, before the keyboard opens on it.
        /// </summary>
        private void ResetMetrics()
        {
            this.UpdateMetrics();
        }

        protected virtual void OnTextChanged(EventArgs e)
        {
            this.textChanged?.Invoke(this, e);
        }

        /// <summary>
        /// Touches are blocked while the field is typed into: the field lets go of the focus, once.
        /// </summary>
        private void BlockEventHandler(object sender, EventArgs e)
        {
            TouchEventBlockManager instance = TouchEventBlockManager.Instance;
            // The handler removes itself before dropping focus, so it runs once per registration.
            instance.OnBlockEvent = (EventHandler)Delegate.Remove(instance.OnBlockEvent, new EventHandler(this.BlockEventHandler));
            this.hasFocus = false;
            this.nativeTextfield.ViewHasFocus = false;
        }

        /// <summary>
        /// The same as setting Text.
        /// </summary>
        public void SetText(string text)
        {
            this.Text = text;
        }

        /// <summary>
        /// The same as setting HtmlText.
        /// </summary>
        public void SetHTML(string htmlText)
        {
            this.HtmlText = htmlText;
        }

        /// <summary>
        /// The same as TextFormat.
        /// </summary>
        public TextFormat DefaultTextFormat
        {
            get { return this.TextFormat; }
            set { this.TextFormat = value; }
        }

        private void DoSetFastValue(int token, int level, object value)
        {
            FastAccess.SetFastValue<Textfield>(__FastAccessMap, this, token, level, value);
        }

        /// <summary>
        /// How the field grows with its text: None keeps the size it was given.
        /// </summary>
        public TextAutoSizeMode AutoSize
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            set
            {
                // Any mode other than None turns on auto height, both here and on the native
                // field; the modes beyond None are not told apart.
                this.autoHeight = value != TextAutoSizeMode.None;
                this.nativeTextfield.AutoHeight = this.autoHeight;
            }
        }

        /// <summary>
        /// Whether the field draws its text with the fonts embedded in the movie.
        /// </summary>
        public bool EmbedFonts { get; set; }

        public delegate void HyperlinkDelegate(object sender, HyperlinkEventArgs args);

        public delegate void TextChangedDelegate(object sender, EventArgs args);

        /// <summary>
        /// Puts newText in place of the characters from beginIndex up to endIndex (not included);
        /// an end past the text stops at its end.
        /// </summary>
        public void replaceText(int beginIndex, int endIndex, string newText)
        {
            // Example: text "hello", begin 1, end 3 and new text "EY" give "hEYlo"; an end of 10
            // is cut to 5, giving "hEY".
            string text = this.Text ?? "";
            endIndex = Math.Min(endIndex, text.Length);
            this.Text = text.Substring(0, beginIndex) + newText + text.Substring(endIndex);
        }

        /// <summary>
        /// Shows the text of a string id in the language shown, from the string tables of the
        /// world the field's stage belongs to; the id itself when none holds it.
        /// </summary>
        public string LabelID
        {
            set
            {
                // The formatter is found afresh each time an id is set, by searching under the
                // world root.
                var formatter = Stage?.World?.Root?.GetComponentInChildren<LocalizationFormatterComponent>();
                Text = formatter?.GetString(new LocId(value), LocalizationManager.MainLanguage) ?? value;
            }
        }
    }
}
