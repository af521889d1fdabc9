/*
 * Loads an image file asynchronously into a Bitmap child and keeps it sized to a bounds rectangle,
 * a scale mode and an optional explicit width and height. Setting ImagePath builds the path from
 * the prefix path and starts the load. If DisplayLoadingIcon is set, it also calls the
 * loading-icon hooks around the load. When the load returns, the bitmap is added, Resize applies
 * the stored sizing, and DoneLoading reports the outcome. Sizing properties set before the load
 * are stored and applied once the bitmap exists.
 */
using System;
using System.Collections.Generic;
using Ixtarex.Engine.UI.Flash.Geom;
using System.Threading.Tasks;
using Ixtarex.Engine.UI.Flash.Display;
using Ixtarex.Engine.UI.Controls;
using Ixtarex.Engine.UI.Utils;
using Ixtarex.Engine.UI.Display;
using Ixtarex.Util;
using Ixtarex.Engine.UI.Core;
using Ixtarex.Templates;
using Ixtarex.Aspects;
using Ixtarex.Engine.UI.Extensions;

namespace Ixtarex.Engine.UI.Controls
{
    [Obsolete("Use Ixtarex.Engine.UI.Sprites.ImageSprite instead.")]
    public class ImageLoader : Control, IFastAccess
    {
        public enum ScaleModes
        {
            SHOW_ALL,
            EXACT_FIT,
            NO_BORDER,
            NO_SCALE
        }

        public delegate void DoneLoadingDelegate(object sender, ImageLoadingResult result);


        /// <summary>
        /// Raised after every load attempt, on success and on failure, with the result built by
        /// AsyncLoadImage.
        /// </summary>
        public event DoneLoadingDelegate DoneLoading;

        ScaleModes _scaleMode = ScaleModes.SHOW_ALL;

        /// <summary>
        /// Resizes at once only when a bitmap is already loaded; otherwise the stored mode is
        /// applied by the Resize call that follows a successful load.
        /// </summary>
        public ScaleModes ScaleMode
        {
            set
            {
                _scaleMode = value;

                if (bitmap != null)
                    Resize();
            }
        }

        Rectangle _bounds;

        public Rectangle Bounds
        {
            set
            {
                _bounds = value;

                if (bitmap != null)
                    Resize();
            }
        }

        bool _displayLoadingIcon;

        public bool DisplayLoadingIcon
        {
            set
            {
                _displayLoadingIcon = value;
            }
        }

        /// <summary>
        /// NaN means no explicit width, so Resize keeps the scaled width; any other value overrides
        /// it.
        /// </summary>
        float _alteredWidth = float.NaN;

        public override float Width
        {
            set
            {
                // Stored even before a bitmap exists, so the size still applies once the load
                // finishes.
                _alteredWidth = value;
                Resize();
            }
        }

        public override float Height
        {
            set
            {
                _alteredHeight = value;
                Resize();
            }
        }

        float _alteredHeight = float.NaN;

        /// <summary>
        /// Prepended to the image path at load time, after the prefix path was joined at
        /// assignment.
        /// </summary>
        private string _basePath;

        public string BasePath
        {
            set  
            {
                _basePath = value;
            }
        }

        string _prefixPath;

        public string PrefixPath
        {
            set
            {
                _prefixPath = value;
            }
        }

        protected string _imagePath;

        [FileNameAttribute("ImagePath", "*.png;*.tga")]
        public virtual string ImagePath
        {
            set
            {
                if (value == null)
                    return;

                // With prefix "img" and value "a.png" this gives "img/a.png"; a null prefix
                // concatenates as empty, giving "/a.png".
                _imagePath = _prefixPath + @"/" + value;

                if (_mainClip == null)
                    return;

                if (_displayLoadingIcon)
                    AddLoadingIcon();

                // The task is not awaited; callers learn the outcome only through DoneLoading.
                _ = AsyncLoadImage(_imagePath);
            }
        }

        protected Bitmap bitmap;

        /// <summary>
        /// The clip the image is loaded through: the loader's own clip.
        /// </summary>
        MovieClip _mainClip => this;

        private static System.Collections.Generic.Dictionary<FastTokenKey, int> __FastAccessMap;

        [TemplateIgnore(true)]
        public Bitmap Bitmap
        {
            get { return bitmap; }
        }

        public ImageLoader()
        {

        }

        /// <summary>
        /// Chaining to the bounds constructor sets Bounds before ImagePath starts the load.
        /// </summary>
        public ImageLoader(string path, Rectangle bounds = new Rectangle())
            : this(bounds)
        {
            ImagePath = path;
        }

        public ImageLoader(Rectangle bounds)
        {
            Bounds = bounds;
        }

        /// <summary>
        /// Empty hooks for subclasses, called before the load and after it returns.
        /// </summary>
        public virtual void AddLoadingIcon()
        {

        }

        public virtual void RemoveLoadingIcon()
        {

        }

        /// <summary>
        /// The scale is computed from the bitmap's pixel size against the bounds and scale mode,
        /// and explicit width and height are applied afterwards so they take precedence.
        /// </summary>
        protected virtual void Resize()
        {
            if (bitmap == null)
                return;

            bitmap.SetScale(ScaleUtils.CalculateSpriteScale(new Rect(0f, 0f, bitmap.BitmapData.Width, bitmap.BitmapData.Height), _bounds, _scaleMode));

            if (!float.IsNaN(_alteredWidth))
                bitmap.Width = _alteredWidth;

            if (!float.IsNaN(_alteredHeight))
                bitmap.Height = _alteredHeight;
        }

        /// <summary>
        /// Returns a result named after the path without the base path, and marks Success only when
        /// image data came back.
        /// </summary>
        async Task<ImageLoadingResult> AsyncLoadImage(string imgPath)
        {
            ImageLoadingResult ret = new ImageLoadingResult();

            ret.requestName = imgPath;

            BitmapData bitmapData = await _mainClip.LoadDisplayImage(_basePath + imgPath);


            // Removed whatever the outcome, so the icon does not outlive a failed load.
            if (_displayLoadingIcon)
                RemoveLoadingIcon();

            if (bitmapData != null)
            {
                ret.Success = true;

                // Each successful load creates a new Bitmap, adds it as a child and sizes it with
                // the current settings.
                bitmap = new Bitmap(bitmapData);

                AddChild(bitmap);

                Resize();
            }
            else
            {
                Console.WriteLine("Can't find image file at "+(_basePath + imgPath));
            }

            if (DoneLoading != null)
                DoneLoading(this, ret);

            return ret;
        }

        /// <summary>
        /// Forwards to FastAccess.SetFastValue typed as ImageLoader, passing the static token map
        /// shared by all instances.
        /// </summary>
        void IFastAccess.SetFastValue(int token, int level, object value)
        {
            FastAccess.SetFastValue<ImageLoader>(__FastAccessMap, this, token, level, value);
        }
    }
}
