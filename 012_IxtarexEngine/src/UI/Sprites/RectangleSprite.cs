/*
 * Drawing sprite for a rectangle whose corners can be rounded by an ellipse of the given width and
 * height. The geometry is held in a Flash Rectangle field and drawn through DrawRectangle. Stroke
 * and fill come from DrawingSprite.
 */
using Ixtarex.Engine.UI.Drawing.Fill;
using Ixtarex.Engine.UI.Flash.Display;
using Ixtarex.Engine.UI.Flash.Geom;
using Ixtarex.Util;
using System.ComponentModel;
using static System.Collections.Specialized.BitVector32;
using Ixtarex.Aspects;

namespace Ixtarex.Engine.UI.Sprites
{
    [UIControl("Sprites/Rectangle", false)]
    public class RectangleSprite : DrawingSprite
    {
        /// <summary>
        /// Written with its full name because the Geom namespace is imported alongside others that
        /// the file also uses.
        /// </summary>
        private Ixtarex.Engine.UI.Flash.Geom.Rectangle rectangle;
        private float roundedCornersEllipseWidth;
        private float roundedCornersEllipseHeight;

        [Category("Configuration - Shape")]
        public float RoundedCornersEllipseWidth { set { } }
        [Category("Configuration - Shape")]
        public float RoundedCornersEllipseHeight { set { } }

        /// <summary>
        /// When the caller passes only the rectangle, both corner ellipse sizes default to -1.
        /// </summary>
        private void DrawRectangle(Ixtarex.Engine.UI.Flash.Geom.Rectangle rectangle, float roundedCornersEllipseWidth = -1.0f, float roundedCornersEllipseHeight = -1.0f)
        {
            
        }

        /// <summary>
        /// Overrides the three DrawingSprite hooks, including the abstract UpdateRegion.
        /// </summary>
        protected override void DrawShape()
        {
            
        }

        protected override void UpdateRegion()
        {
            
        }

        protected override void UpdateSize(float width, float height)
        {
            
        }
    }
}
