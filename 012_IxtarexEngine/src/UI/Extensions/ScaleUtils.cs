using System;
using Ixtarex.Engine.UI.Controls;
using Ixtarex.Engine.UI.Flash.Display;
using Ixtarex.Engine.UI.Flash.Geom;

namespace Ixtarex.Engine.UI.Extensions
{
    /// <summary>
    /// Scaling of displayed images into their bounds.
    /// </summary>
    public static class ScaleUtils
    {
        /// <summary>
        /// The scale that fits content into bounds: EXACT_FIT stretches each axis to the bounds,
        /// SHOW_ALL keeps the ratio and shows the whole content, NO_BORDER keeps the ratio and fills
        /// the bounds, NO_SCALE keeps the content's size.
        /// </summary>
        public static Vector2 CalculateSpriteScale(Rect content, Rectangle bounds, ImageLoader.ScaleModes scaleMode)
        {
            float scaleX = bounds.Width / content.Width;
            float scaleY = bounds.Height / content.Height;

            switch (scaleMode)
            {
                case ImageLoader.ScaleModes.EXACT_FIT:
                    return new Vector2(scaleX, scaleY);
                case ImageLoader.ScaleModes.SHOW_ALL:
                    return new Vector2(Math.Min(scaleX, scaleY), Math.Min(scaleX, scaleY));
                case ImageLoader.ScaleModes.NO_BORDER:
                    return new Vector2(Math.Max(scaleX, scaleY), Math.Max(scaleX, scaleY));
                default:
                    return new Vector2(1f, 1f);
            }
        }

        public static void SetScale(this DisplayObject displayObject, Vector2 scale)
        {
            displayObject.ScaleX = scale.X;
            displayObject.ScaleY = scale.Y;
        }
    }
}
