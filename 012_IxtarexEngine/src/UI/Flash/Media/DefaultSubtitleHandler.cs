/*
 * Shows subtitles in one word-wrapped, centre-aligned white text field on the engine stage. The
 * cache is emptied in BeginUpdate and read in EndUpdate, so the line breaking in Update has to run
 * between those two calls for any text to appear. BeginUpdate also sizes and places the field from
 * the subtitle options on every pass. The Enabled setter puts the field on the stage or takes it
 * off. The field and the cache are made once, in the constructor, and reused for every update.
 */
using System.Collections.Generic;
using System.Linq;
using System.Runtime.CompilerServices;
using Ixtarex.Engine.UI.Flash.Display;
using Ixtarex.Engine.UI.Flash.Filters;
using Ixtarex.Engine.UI.Flash.Geom;
using Ixtarex.Engine.UI.Flash.Text;
using Ixtarex.Logs;
using SubtitlesParser.Classes;

namespace Ixtarex.Engine.UI.Flash.Media
{
    public class DefaultSubtitleHandler : FlashSubtitleHandler
    {
        [MethodImpl(MethodImplOptions.NoInlining)]
        public DefaultSubtitleHandler()
        {
            // The field is made here and never replaced, so the stage checks in Enabled always
            // test the same object.
            this.textfield = new Textfield();
            this.textfield.TextfieldType = TextfieldType.Dynamic;
            this.textfield.WordWrap = true;
            Textfield textfield = this.textfield;
            TextFormat textFormat = new TextFormat(Solution.Instance.defaultFontGUID);
            textFormat.Color = Color32.White;
            textFormat.Size = 20;
            textFormat.Align = TextFormatAlign.Center;
            textfield.DefaultTextFormat = textFormat;
            // This is the field's only filter; Textfield's Filters setter turns it into a native
            // colour transform once the native field has a handle.
            OpacityFilter opacity = new OpacityFilter(EngineConfig.Instance.Stage, 30);
            this.textfield.Id = "FlashSubtitleDefaultTextField";
            this.textfield.Filters = new Filter[1]
            {
                opacity
            };
            this.lineCache = new List<string>();
        }

        public Textfield Tf
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
            {
                return this.textfield;
            }
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public override void BeginUpdate(long timestampMS)
        {
            this.Tf.BackgroundColor = Color32.Black;
            this.Tf.Width = (float)this.SubTitles.Options.Width;
            this.Tf.TextFormat = this.SubTitles.Options.TextFormat;
            // Left and right put X half the field's width in from the padding on that side. Any
            // other value puts X at half the screen width, found by shifting the width right by
            // one bit.
            switch (this.SubTitles.Options.HAlign)
            {
                case HorizontalAlignment.Left:
                    // Example: width 800, padding 10 gives X = 10 + 400 = 410.
                    this.Tf.X = (float)this.SubTitles.Options.Padding + this.Tf.Width * 0.5f;
                    break;
                case HorizontalAlignment.Right:
                    // Example: screen width 1280, padding 10 and width 800 give X = 1270 - 400 =
                    // 870.
                    this.Tf.X = (float)(EngineConfig.Instance.ScreenSize.Width - this.SubTitles.Options.Padding) - this.Tf.Width * 0.5f;
                    break;
                default:
                    this.Tf.X = (float)(EngineConfig.Instance.ScreenSize.Width >> 1);
                    break;
            }
            // Top puts Y one font size below the padding, using the size from the options format
            // set above; for example, padding 10 and size 20 give Y = 30. Any other value besides
            // Bottom puts Y at half the screen height.
            switch (this.SubTitles.Options.VAlign)
            {
                case VerticalAlignment.Top:
                    this.Tf.Y = (float)(this.SubTitles.Options.Padding + this.Tf.TextFormat.Size);
                    break;
                case VerticalAlignment.Bottom:
                    // Example: screen height 720 and padding 20 give Y = 700.
                    this.Tf.Y = (float)(EngineConfig.Instance.ScreenSize.Height - this.SubTitles.Options.Padding);
                    break;
                default:
                    this.Tf.Y = (float)(EngineConfig.Instance.ScreenSize.Height >> 1);
                    break;
            }
            // Without this, the lines broken during this pass would be added after those of the
            // last pass instead of replacing them.
            this.lineCache.Clear();
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public override void Update(IEnumerable<SubtitleEvent> currentSubtitles, string sourceID)
        {
            // The line breaking is given the current text format, the handler's subtitle set and
            // lineCache, which EndUpdate reads afterwards.
            TextfieldUtil.TextBreakLinesDontFixWords(this.Tf.TextFormat, this.SubTitles, "fontGUID", "Helvetica.zfont", this.lineCache);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public override void EndUpdate()
        {
            // When there are no subtitles, the field keeps the text it already had; otherwise it
            // is emptied and rebuilt from the cache.
            if (this.SubTitles.Subtitles.Length != 0)
            {
                this.Tf.Text = string.Empty;
                foreach (string str in this.lineCache)
                {
                    Textfield textfield = this.Tf;
                    // Each line is appended followed by a newline, so the lines "A" and "B" give
                    // "A\nB\n". Every assignment goes through the Text setter, which formats the
                    // field again.
                    textfield.Text = textfield.Text + str + "\n";
                }
            }
        }

        public override bool Enabled
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            set
            {
                // The value is stored, and the field is added to or removed from the stage only
                // if it is not already in that state.
                base.Enabled = value;
                if (value)
                {
                    if (!EngineConfig.Instance.Stage.Contains(this.Tf))
                    {
                        FlashLogManager.Log("[Add] DefaultSubtitleHandler.textfield", null);
                        EngineConfig.Instance.Stage.AddChild(this.Tf);
                    }
                }
                else
                {
                    if (EngineConfig.Instance.Stage.Contains(this.Tf))
                    {
                        FlashLogManager.Log("[Remove] DefaultSubtitleHandler.textfield", null);
                        EngineConfig.Instance.Stage.RemoveChild(this.Tf, false);
                    }
                }
            }
        }

        /// <summary>
        /// The single subtitle field, returned by Tf.
        /// </summary>
        private Textfield textfield;

        /// <summary>
        /// One string per line to show, owned by this handler.
        /// </summary>
        private List<string> lineCache;
    }
}
