/*
 * Declares a Control that is also an IFastAccess, whose state is a BitmapData, a direction flag, a
 * starting angle, a ratio, a total and a current frame count, an origin, a radius and four integer
 * corner-degree values. Clockwise, Ratio and StartingAngle are write-only. The constructor takes
 * an image file name, with a starting angle of 90, 100 frames and a ratio of 0 by default.
 */
using Ixtarex.Engine.UI.Flash.Display;
using Ixtarex.Engine.UI.Flash.Geom;
using Ixtarex.Util;
using Ixtarex.Aspects;

namespace Ixtarex.Engine.UI.Controls.Drawing
{
    public class CircularBar : Control, IFastAccess
    {
        private bool clockwise;

        private float startingAngle;

        private float ratio;

        private int totalFrame;

        private int currentFrame;

        private float originX;

        private float originY;

        private float radius;

        private BitmapData bitmapData;

        private int topLeftCornerDegree;

        private int bottomLeftCornerDegree;

        private int topRightCornerDegree;

        private int bottomRightCornerDegree;


        public bool Clockwise
        {
            set
            {
            }
        }

        public float Ratio
        {
            set
            {
            }
        }

        public float StartingAngle
        {
            set
            {
            }
        }

        public CircularBar(string filename, float startingAngle = 90.0f, int frames = 100, float ratio = 0.0f)
        {
        }

        private void SetImage(string filename)
        {
        }

        private void Draw()
        {
        }

        /// <summary>
        /// Explicit interface implementation, so it can be called only through an IFastAccess
        /// reference.
        /// </summary>
        void IFastAccess.SetFastValue(int token, int level, object value)
        {
        }
    }
}
