using System;
using System.Collections.Generic;
using Ixtarex.Util;

namespace Ixtarex.Engine
{
    public class NativeSvgImporterDll
    {
        public NativeSvgImporterDll()
        {

        }
    }

    [Component("SvgComponent")]
    public class SvgComponent : Component
    {
        private float pathQuality;
        private float visualQuality;
        private bool isInnerShape;
        public bool IsNotClosed;
        private bool reversePathPoints;
        private List<Vector2> controlPoints;
        public List<Vector2> pathPoints;
        public List<Vector2> visualPoints;

        /// <summary>
        /// Path quality is limited to 0.1–10 by its Range attribute.
        /// </summary>
        [Range(0.1, 10d)]
        public float PathQuality
        {
            set 
            {

            }
        }

        /// <summary>
        /// Visual quality has the same 0.1–10 range as path quality.
        /// </summary>
        [Range(0.1, 10d)]
        public float VisualQuality 
        {
            set
            {

            }
        }

        public bool IsInnerShape 
        {
            set
            {
                
            }
        }

        public bool ReversePathPoints
        {
            set 
            {
                
            }
        }

        public List<Vector2> ControlPoints 
        {
            set
            {
                
            }
        }

        public void UpdatePathPoints()
        {

        }

        public void UpdateVisualPoints()
        {

        }

        /// <summary>
        /// Cubic Bézier with p1 and p4 as end points and p2, p3 as control points; points is the
        /// caller's list.
        /// </summary>
        void CubicBez(Vector2 p1, Vector2 p2, Vector2 p3, Vector2 p4, int level, float pathQuality, List<Vector2> points)
        {

        }
    }
}
