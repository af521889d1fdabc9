/*
 * Sprite that draws one image as nine slices. A BitmapDataSlicer divides the bitmap using four
 * border insets, given in the order top, right, bottom and left, the same order the constructor
 * uses. The image comes either from ImagePath, a PNG or TGA file, or from the hidden BitmapData
 * property. Width and Height are hidden from property browsers, and Resize sets both at once.
 */
using Ixtarex.Engine.UI.Drawing;
using Ixtarex.Engine.UI.Flash.Display;
using Ixtarex.Engine.UI.Flash.Geom;
using Ixtarex.Util;
using System;
using System.ComponentModel;
using Ixtarex.Aspects;

namespace Ixtarex.Engine.UI.Sprites
{
    [UIControl("Sprites/NineSlice", false)]
    public class NineSliceSprite : BaseSprite
    {
        private string imagePath;
        /// <summary>
        /// Holds the slicing state for the current image, shared by SetImage, SetBitmapData and
        /// Draw.
        /// </summary>
        private BitmapDataSlicer slicer;
        private bool debugDraw;
        private bool needsRedraw;
        private BeforeFileLoadDelegate beforeFileLoad;
        [Browsable(false)]
        public override float Width { set { } }
        [Browsable(false)]
        public override float Height { set { } }
        [Browsable(false)]
        public BitmapData BitmapData { set { } }

        [Category("Configuration")]
        [FileName("ImagePath", "*.png;*.tga")]
        public string ImagePath { set { } }

        /// <summary>
        /// The four Border properties are separate insets, so each edge of the image can have its
        /// own size.
        /// </summary>
        [Category("Configuration")]
        public float BorderTop { set { } }
        [Category("Configuration")]
        public float BorderRight { set { } }
        [Category("Configuration")]
        public float BorderBottom { set { } }
        [Category("Configuration")]
        public float BorderLeft { set { } }

        public event BeforeFileLoadDelegate BeforeFileLoad { add { } remove { } }

        public NineSliceSprite()
        {
            
        }

        /// <summary>
        /// All numeric parameters default to 0, so a call that gives only a filename creates a
        /// zero-sized sprite with zero borders.
        /// </summary>
        public NineSliceSprite(string filename = "", float width = 0, float height = 0, 
            float borderTop = 0, float borderRight = 0, float borderBottom = 0, float borderLeft = 0) { }

        /// <summary>
        /// Public, so callers can set width and height in a single call instead of through the
        /// hidden Width and Height properties.
        /// </summary>
        public void Resize(float width, float height) { }

        public void SetCanUseTextureAtlas(bool use)
        {
           
        }
        /// <summary>
        /// Two private entry points for the image: SetImage takes a file name and SetBitmapData
        /// takes pixel data directly.
        /// </summary>
        private void SetImage(string filename) { }

        private void SetBitmapData(BitmapData bitmapData) { }

        private void NeedsRedraw() { }

        private void OnAddedToStage(object sender, EventArgs e) { }

        private void Draw() { }
    }
}
