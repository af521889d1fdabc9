/*
 * Drawing sprite that outlines either a regular polygon or a star around a centre. Radius sets the
 * outer size and StarInnerRadius sets the inner points of a star. Sides sets the number of corners
 * and StartAngle sets the rotation in degrees. Stroke and fill come from DrawingSprite, and this
 * class supplies the geometry through the three overridden hooks.
 */
using System.ComponentModel;
using Ixtarex.Engine.UI.Flash.Display;
using Ixtarex.Templates;
using Ixtarex.Util;
using Ixtarex.Engine.UI.Drawing.Fill;
using static System.Collections.Specialized.BitVector32;
using Ixtarex.Aspects;

namespace Ixtarex.Engine.UI.Sprites
{
    [UIControl("Sprites/PolyStar", false)]
    public class PolyStarSprite : DrawingSprite
    {
        /// <summary>
        /// Selects between the two outlines; Star also uses starInnerRadius.
        /// </summary>
        public enum Shape
        {
            Polygon,
            Star
        }

        private float radius;
        private float starInnerRadius;
        /// <summary>
        /// An int, so the corner count is whole.
        /// </summary>
        private int sides;
        private Shape shapeStyle;
        private float startAngle;
        /// <summary>
        /// Equals pi divided by 180 and turns degrees into radians; for example, 90 * 0.0174532924
        /// gives about 1.5708.
        /// </summary>
        private const float degToRad = 0.0174532924F;

        [Category("Configuration - Shape")]
        public float Radius { set { } }

        [Category("Configuration - Shape")]
        public float StarInnerRadius { set { } }

        [Category("Configuration - Shape")]
        public Shape ShapeStyle { set { } }

        [Category("Configuration - Shape")]
        public int Sides { set { } }

        [Category("Configuration - Shape")]
        public float StartAngle { set { } }

        /// <summary>
        /// These three overrides fill the DrawingSprite hooks, and UpdateRegion has to be supplied
        /// because the base method is abstract.
        /// </summary>
        protected override void DrawShape()
        {
            
        }

        protected override void UpdateSize(float width, float height)
        {
            
        }

        protected override void UpdateRegion()
        {
            
        }
        }
}
