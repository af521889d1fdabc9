using Ixtarex.Aspects;
using Ixtarex.Engine;

namespace Game.Scripts
{
    /// <summary>
    /// Stretches or fits the background to the screen once, when it activates.
    /// </summary>
    public class BgScaler : Component, IFastAccess
    {
        public enum ScaleType // what to fit on screen
        {
            Fill,
            Fit, // fit all the background (maybe some of bg is not shown, burst between bg and screen borders)
            FitHorizontal, // fit the bg width to the screen width (maybe some of bg is cut on the top and bottom)
            FitVertical, // fit the bg height to the screen height (maybe some of bg is cut on the sides)
            Stretch, // stretch the bg, so it covers the full screen
        }

        [ComponentProperty("Fit", ComponentProperty.Usage.Static)] ScaleType fit = ScaleType.FitVertical;

        [ComponentProperty("Width", ComponentProperty.Usage.Static, -1, 9, 2)]
        float width = Engine.Width;

        [ComponentProperty("Height", ComponentProperty.Usage.Static, -1, 16, 2)]
        float height = Engine.Height;

        [ComponentProperty("Zoom", ComponentProperty.Usage.Static)]
        float zoom = 1;

        

        public override void OnActivate()
        {
            UpdateScale();
        }

        /// <summary>
        /// The object's current matrix scale is taken as its size: with a screen width of 720 and a
        /// row-one x of 360, scaleX is 2.
        /// </summary>
        void UpdateScale()
        {
            Matrix2D nativeMatrix = new Matrix2D(GameObject.transform.Matrix);
            Vector2 objSize = new Vector2(nativeMatrix.Row1.x, nativeMatrix.Row2.y);
            float scaleX = Engine.Width / objSize.x;
            float scaleY = Engine.Height / objSize.y;

            // Fit keeps the smaller factor on both axes, so the whole background stays visible.
            // For example, scaleX 2 and scaleY 1.5 both become 1.5.
            if (fit == ScaleType.Fit)
            {
                if (scaleX > scaleY)
                {
                    scaleX = scaleY;
                }
                else
                {
                    scaleY = scaleX;
                }
            }
            else if (fit == ScaleType.FitVertical)
            {
                scaleX = scaleY;
            }
            else if (fit == ScaleType.FitHorizontal)
            {
                scaleY = scaleX;
            }

            // A negative width or height skips its multiplier, and 0 flattens that axis.
            if (width >= 0)
            {
                scaleX *= width;
            }

            if (height >= 0)
            {
                scaleY *= height;
            }

            // Zoom is applied uniformly on top of the fitted scale. This matrix replaces the whole
            // transform.
            Matrix2x3 matrix = new Matrix2x3(new Vector2(scaleX, 0), new Vector2(0, scaleY), Vector2.zero) *
                new Matrix2x3(new Vector2(zoom, 0), new Vector2(0, zoom), Vector2.zero);
            GameObject.transform.Matrix = matrix;
        }
    }
}
