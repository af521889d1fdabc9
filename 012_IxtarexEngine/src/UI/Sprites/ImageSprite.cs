/*
 * Sprite that shows a single image file, configured by a PNG or TGA path, an AsyncLoad switch,
 * optional ImageBounds and a ScaleMode. The loaded Bitmap and BitmapData are exposed through
 * get-only properties. LoadingComplete handlers receive a LoadingResult, and a BeforeFileLoad
 * event is also declared. A separate Sprite, imageBoundsSprite, is kept next to the image and has
 * its own UpdateImageBoundsSprite method.
 */
using Ixtarex.Templates;
using Ixtarex.Util;
using System;
using System.CodeDom.Compiler;
using System.ComponentModel;
using System.IO;
using System.Runtime.CompilerServices;
using Ixtarex.Engine.UI.Flash.Display;
using Ixtarex.Engine.UI.Flash.Geom;
using Ixtarex.Engine.UI.Layout;

using static Ixtarex.Util.Logging;

using Ixtarex.Logs;
using Ixtarex.Aspects;
using Rectangle = Ixtarex.Engine.UI.Flash.Geom.Rectangle;

namespace Ixtarex.Engine.UI.Sprites
{
    [UIControl("Image", false)]
    public class ImageSprite : BaseSprite
    {
        private string path;

        /// <summary>
        /// The FileName attribute pairs Path with the filter *.png;*.tga, the same filter
        /// NineSliceSprite uses for its image.
        /// </summary>
        [FileName("ImagePath", "*.png;*.tga")]
        [Category("Configuration")]
        public string Path
        {
            set {}
        }

        [Category("Configuration")]
        public bool AsyncLoad
        {
            set {}
        }

        private Bitmap bitmap;

         /// <summary>
         /// Bitmap and BitmapData are get-only, so callers can read them but not assign them, and
         /// both are marked TemplateIgnore(true).
         /// </summary>
         [TemplateIgnore(true)]
        
        public Bitmap Bitmap
        {
           get;
        }

        [TemplateIgnore(true)]
        
        public BitmapData BitmapData
        {
           get;
        }

        private Rectangle imageBounds;

        [Category("Configuration")]
        public Rectangle ImageBounds
        {
            set {}
        }

        private ScaleMode scaleMode;

        [Category("Configuration")]
        public ScaleMode ScaleMode
        {
            set {}
        }

        private Sprite imageBoundsSprite;
        private bool needsRedraw;
        private LoadingCompleteDelegate loadingComplete;
        private BeforeFileLoadDelegate beforeFileLoad;

        public event LoadingCompleteDelegate LoadingComplete { add {} remove {} }
        public event BeforeFileLoadDelegate BeforeFileLoad { add {} remove {} }

        public ImageSprite()
        {
        }

        /// <summary>
        /// asyncLoad defaults to false, so new ImageSprite(path) asks for a non-async load unless
        /// the caller passes true.
        /// </summary>
        public ImageSprite(string path, bool asyncLoad = false)
        {
        }

        private void LoadImage(string value)
        {
           
        }

        private void OnAddedToStage(object sender, EventArgs e)
        {
           
        }

        private void UpdateImageBoundsSprite()
        {
        
        }
        /// <summary>
        /// Protected virtual, so a subclass can replace how the image is resized.
        /// </summary>
        protected virtual void Resize()
        {
           
        }

        /// <summary>
        /// Handlers receive the sender and a LoadingResult that holds the success flag and the
        /// path.
        /// </summary>
        public delegate void LoadingCompleteDelegate(object sender, LoadingResult result);
    }
}
