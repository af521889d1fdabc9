/*
 * Declares an obsolete Control, also an IFastAccess, whose state is a source BitmapData with its
 * width and height, an image path, a resized width and height, a debug-draw flag, and three ways
 * to describe the center area: a Rectangle, one center size, or four border thicknesses. A private
 * enum has a None member plus one member for each way, and rectangleSizeMode holds one of its
 * values. The image can be given by file name, by System.Type or by BitmapData, each with its own
 * constructors and SetImage overload.
 */
using System.ComponentModel;
using Ixtarex.Aspects;
using Ixtarex.Engine.UI.Flash.Display;
using Ixtarex.Engine.UI.Flash.Geom;
using Ixtarex.Util;

namespace Ixtarex.Engine.UI.Controls.Drawing
{
    /// <summary>
    /// The attribute has no error flag, so existing callers still build; its message points to the
    /// sprite-based NineSlice.
    /// </summary>
    [System.Obsolete("Use  Ixtarex.Engine.UI.Sprites.NineSlice instead")]
    public class NineSlice : Control, IFastAccess
    {
        private enum RectangleSizeMode
        {
            None,
            CenterRect,
            CenterSize,
            BordersThickness
        }
        private RectangleSizeMode rectangleSizeMode;

        private float bitmapWidth;

        private float bitmapHeight;

        private BitmapData bmd;

        private float resizedWidth;

        private float resizedHeight;

        private string imagePath;

        private Rectangle centerRect;

        private float centerSize;

        private float borderTop;

        private float borderRight;

        private float borderBottom;

        private float borderLeft;

        private bool debugDraw;

        [System.Obsolete("This property is obsolete. Use Width instead.")]
        public float ResizedWidth
        {
            set
            {
            }
        }

        [System.Obsolete("This property is obsolete. Use Height instead.")]
        public float ResizedHeight
        {
            set
            {
            }
        }

        /// <summary>
        /// Only the setter is overridden here, so reading Width or Height still uses the base
        /// Control getter.
        /// </summary>
        public override float Width
        {
            set
            {
            }
        }

        public override float Height
        {
            set
            {
            }
        }

        /// <summary>
        /// FileName takes the property name and the file pattern *.png;*.tga. Category places this
        /// property in the "Configuration" group of a property browser, as the four border
        /// properties are, while CenterRect and CenterSize carry no category.
        /// </summary>
        [FileName("ImagePath", "*.png;*.tga")]
        [Category("Configuration")]
        public string ImagePath
        {
            set
            {
            }
        }

        public Rectangle CenterRect
        {
            set
            {
            }
        }

        public float CenterSize
        {
            set
            {
            }
        }

        [Category("Configuration")]
        public float BorderTop
        {
            set
            {
            }
        }

        [Category("Configuration")]
        public float BorderRight
        {
            set
            {
            }
        }

        [Category("Configuration")]
        public float BorderBottom
        {
            set
            {
            }
        }

        [Category("Configuration")]
        public float BorderLeft
        {
            set
            {
            }
        }

        /// <summary>
        /// Takes no arguments, so the control can be created first and then set up through its
        /// property setters.
        /// </summary>
        public NineSlice()
        {
        }

        public NineSlice(string filename, float width, float height)
        {
        }

        public NineSlice(string filename, float width, float height, float centerSize)
        {
        }

        public NineSlice(string filename, float width, float height, Rectangle rect)
        {
        }

        /// <summary>
        /// The border-thickness overloads take no width or height, unlike the other file-name and
        /// Type overloads.
        /// </summary>
        public NineSlice(string filename, float borderTop, float borderRight, float borderBottom, float borderLeft)
        {
        }

        /// <summary>
        /// The Type overloads repeat the four file-name forms, with a System.Type in place of the
        /// path.
        /// </summary>
        public NineSlice(System.Type className, float width, float height)
        {
        }

        public NineSlice(System.Type className, float width, float height, float centerSize)
        {
        }

        public NineSlice(System.Type className, float width, float height, Rectangle rect)
        {
        }

        public NineSlice(System.Type className, float borderTop, float borderRight, float borderBottom, float borderLeft)
        {
        }

        /// <summary>
        /// BitmapData is accepted only together with a center size or a center rectangle; no
        /// border-thickness or width-and-height form exists for it.
        /// </summary>
        public NineSlice(BitmapData data, float centerSize)
        {
        }

        public NineSlice(BitmapData data, Rectangle rect)
        {
        }

        public void Resize(float width, float height)
        {
        }

        private void SetImage(string filename)
        {
        }

        private void SetImage(System.Type className)
        {
        }

        private void SetImage(BitmapData data)
        {
        }

        private void Draw()
        {
        }

        /// <summary>
        /// Explicit interface implementation, reachable only through an IFastAccess reference.
        /// </summary>
        void IFastAccess.SetFastValue(int token, int level, object value)
        {
        }
    }
}
