/*
 * Abstract base for vector-drawn sprites that holds the shared stroke and fill settings: line
 * colour, thickness, anti-aliasing and an IGraphicsFill. Older single-purpose fill setters remain
 * as obsolete, hidden properties whose messages point to Fill. Subclasses supply their geometry
 * through the DrawShape, UpdateSize and UpdateRegion hooks, which PolyStarSprite and
 * RectangleSprite both override. The Category attributes group these settings under Stroke and
 * Fill headings in a property grid.
 */
using Ixtarex.Engine.UI.Drawing;
using Ixtarex.Engine.UI.Drawing.Fill;
using Ixtarex.Engine.UI.Flash.Display;
using Ixtarex.Engine.UI.Flash.Geom;
using Ixtarex.Templates;
using Ixtarex.Util;
using System;
using System.ComponentModel;
using static System.Collections.Specialized.BitVector32;
using Ixtarex.Aspects;

namespace Ixtarex.Engine.UI.Sprites
{
    public abstract class DrawingSprite : BaseSprite
    {
        private float lineThickness;
        private IGraphicsFill graphicsFill;
        private bool needsRedraw;
        private BeforeFileLoadDelegate beforeFileLoad;
        /// <summary>
        /// The stroke colour can be set as a Color32 here or as a packed uint through
        /// LineColorARGB, which Browsable(false) hides from property browsers.
        /// </summary>
        [Category("Configuration - Stroke")]
        public Color32 LineColor { set { } }
        [Category("Configuration - Stroke")]
        [Browsable(false)]
        public uint LineColorARGB { set { } }
        [Category("Configuration - Stroke")]
        public float LineThickness { set { } }
        [Category("Configuration - Stroke")]
        public bool EnableAntiAliasing { set { } }

        [Category("Configuration - Fill")]
        public IGraphicsFill Fill { set { } }

        /// <summary>
        /// Each obsolete fill setter below is hidden from property browsers, and its Obsolete
        /// message names the Fill assignment to use instead.
        /// </summary>
        [Obsolete("FillColor is Obsolete, please use Fill = new SolidFill(color32)")]
        [Browsable(false)]
        [Category("Configuration - Fill")]
        public Color32 FillColor { set { } }
        [Obsolete("FillColorARGB is Obsolete, please use Fill = new SolidFill(color32)")]
        [Browsable(false)]
        [Category("Configuration - Fill")]
        public uint FillColorARGB { set { } }
        [Obsolete("FillBitmapData is Obsolete, please use Fill = new BitmapFill()")]
        [Browsable(false)]
        [Category("Configuration - Fill")]
        public BitmapData FillBitmapData { set { } }

        [Obsolete("FillBitmapFile is Obsolete, please use Fill = new BitmapFill(path)")]
        [Browsable(false)]
        [Category("Configuration - Fill")]
        [FileName("FilePath", "*.png;*.tga")]
        public string FillBitmapFile { set { } }

        [Obsolete("FillMatrix2D is Obsolete, please use Fill = new BitmapFill()")]
        [Browsable(false)]
        [Category("Configuration - Fill")]
        public Matrix FillMatrix2D { set { } }
        [Obsolete("RepeatFill is Obsolete, please use Fill = new BitmapFill() { Repeat = value }")]
        [Browsable(false)]
        [Category("Configuration - Fill")]
        public bool RepeatFill { set { } }

        [Obsolete("Gradient is Obsolete, please use Fill = new GradientFill()")]
        [Browsable(false)]
        [Category("Configuration - Fill")]
        public GradientFill Gradient { set { } }

        /// <summary>
        /// Width and Height are overridden and hidden from property browsers, so the designer never
        /// shows them for drawing sprites.
        /// </summary>
        [Browsable(false)]
        public override float Width { set { } }
        [Browsable(false)]
        public override float Height { set { } }

        protected DrawingSprite() { }
        /// <summary>
        /// The line thickness defaults to 1 when the caller passes only the two colours.
        /// </summary>
        protected DrawingSprite(Color32 lineColor, Color32 fillColor, float lineThickness = 1F) { }
        protected DrawingSprite(Color32 lineColor, BitmapData fillBitmapData, Matrix fillMatrix2D, bool repeatFill, float lineThickness = 1F) { }
        public override void Advance(ref TimeSpan dt) { }
        /// <summary>
        /// Virtual hook for subclasses to draw their geometry; PolyStarSprite and RectangleSprite
        /// override it.
        /// </summary>
        protected virtual void DrawShape()
        {
            
        }
        /// <summary>
        /// Virtual hook that receives a new width and height; PolyStarSprite and RectangleSprite
        /// override it.
        /// </summary>
        protected virtual void UpdateSize(float width, float height)
        {
            
        }
        /// <summary>
        /// Abstract, so every concrete subclass has to supply its own region update, as both shape
        /// sprites here do.
        /// </summary>
        protected abstract void UpdateRegion();
        /// <summary>
        /// The regions that scale the sprite along x and along y; none unless set.
        /// </summary>
        protected ScaleRegion SXRegion { get; set; }
        protected ScaleRegion SYRegion { get; set; }
        protected void NeedsRedraw() { }
        protected void Draw() { }
        /// <summary>
        /// The event is hidden from property browsers, and its backing delegate is the
        /// beforeFileLoad field.
        /// </summary>
        [Browsable(false)]
        public event BeforeFileLoadDelegate BeforeFileLoad { add { } remove {} }
        private void OnAddedToStage(object sender, EventArgs e) { }
        private void OnFillChange(object sender, EventArgs e) { }
    }
}
