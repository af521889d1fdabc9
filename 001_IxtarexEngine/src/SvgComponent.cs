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
        /// The most points read from one path of the loader's file.
        /// </summary>
        private const int MaxControlPoints = 4096;

        private SvgLoaderComponent loader;

        /// <summary>
        /// The SVG loader of the object hands its first shape to this component each time it reads
        /// its file.
        /// </summary>
        public override void OnStart()
        {
            base.OnStart();
            loader = GameObject.GetComponent<SvgLoaderComponent>();
            if (loader == null)
                return;
            loader.OnSvgReloaded += Loader_OnSvgReloaded;
            Loader_OnSvgReloaded();
        }

        public override void OnStop()
        {
            if (loader != null)
                loader.OnSvgReloaded -= Loader_OnSvgReloaded;
            base.OnStop();
        }

        /// <summary>
        /// The control points are the first path of the loader's first shape; a file with no shape
        /// leaves them as they were.
        /// </summary>
        private void Loader_OnSvgReloaded()
        {
            if (loader.ShapeCount == 0)
                return;
            IsNotClosed = loader.IsNotClosed(0);
            ControlPoints = loader.GetPoints(0, 0, MaxControlPoints);
        }

        /// <summary>
        /// Path quality is limited to 0.1–10 by its Range attribute.
        /// </summary>
        [Range(0.1, 10d)]
        public float PathQuality
        {
            get { return pathQuality; }
            set 
            {
                pathQuality = value;
                UpdatePathPoints();
            }
        }

        /// <summary>
        /// Visual quality has the same 0.1–10 range as path quality.
        /// </summary>
        [Range(0.1, 10d)]
        public float VisualQuality 
        {
            get { return visualQuality; }
            set
            {
                visualQuality = value;
                UpdateVisualPoints();
            }
        }

        public bool IsInnerShape 
        {
            get { return isInnerShape; }
            set
            {
                isInnerShape = value;
            }
        }

        public bool ReversePathPoints
        {
            get { return reversePathPoints; }
            set 
            {
                reversePathPoints = value;
                UpdatePathPoints();
            }
        }

        /// <summary>
        /// The shape's cubic Bézier segments end to end: a start point, then two control points and
        /// an end point for each segment.
        /// </summary>
        public List<Vector2> ControlPoints 
        {
            get { return controlPoints; }
            set
            {
                controlPoints = value;
                UpdatePathPoints();
                UpdateVisualPoints();
            }
        }

        /// <summary>
        /// The outline as a polyline at the path quality, reversed when asked.
        /// </summary>
        public void UpdatePathPoints()
        {
            pathPoints = Flatten(pathQuality);
            if (reversePathPoints)
                pathPoints.Reverse();
        }

        /// <summary>
        /// The outline as a polyline at the visual quality.
        /// </summary>
        public void UpdateVisualPoints()
        {
            visualPoints = Flatten(visualQuality);
        }

        /// <summary>
        /// Builds the outline's mesh on the object: a line strip along the visual points, closed
        /// unless the shape is open.
        /// </summary>
        public void GenerateMesh()
        {
            if (GameObject == null || visualPoints == null)
                return;
            var mesh = GameObject.GetComponent<MeshComponent>() ?? GameObject.AddComponent<MeshComponent>();
            var points = new List<Vector2>(visualPoints);
            if (!IsNotClosed && points.Count > 0)
                points.Add(points[0]);
            mesh.InitializeAsLinesOrTriangles("line_strip", points, points);
            mesh.GenerateMesh();
        }

        List<Vector2> Flatten(float quality)
        {
            var points = new List<Vector2>();
            if (controlPoints == null || controlPoints.Count == 0)
                return points;
            points.Add(controlPoints[0]);
            for (int i = 0; i + 3 < controlPoints.Count; i += 3)
                CubicBez(controlPoints[i], controlPoints[i + 1], controlPoints[i + 2], controlPoints[i + 3], 0, quality, points);
            return points;
        }

        /// <summary>
        /// Cubic Bézier with p1 and p4 as end points and p2, p3 as control points; points is the
        /// caller's list.
        /// </summary>
        void CubicBez(Vector2 p1, Vector2 p2, Vector2 p3, Vector2 p4, int level, float pathQuality, List<Vector2> points)
        {
            // The curve is split in halves until its control points lie within the tolerance of
            // the chord (a tenth of a unit at quality 1, finer as quality grows); each flat piece
            // adds its end point.
            const int MaxLevel = 12;
            float dx = p4.x - p1.x;
            float dy = p4.y - p1.y;
            float d2 = Math.Abs((p2.x - p4.x) * dy - (p2.y - p4.y) * dx);
            float d3 = Math.Abs((p3.x - p4.x) * dy - (p3.y - p4.y) * dx);
            float tolerance = 0.1f / Math.Max(pathQuality, 0.1f);
            float chord = dx * dx + dy * dy;
            bool flat = chord > 1e-12f
                ? (d2 + d3) * (d2 + d3) <= tolerance * tolerance * chord
                : (p2 - p1).LengthSq + (p3 - p1).LengthSq <= tolerance * tolerance;
            if (level >= MaxLevel || flat)
            {
                points.Add(p4);
                return;
            }

            Vector2 p12 = (p1 + p2) * 0.5f;
            Vector2 p23 = (p2 + p3) * 0.5f;
            Vector2 p34 = (p3 + p4) * 0.5f;
            Vector2 p123 = (p12 + p23) * 0.5f;
            Vector2 p234 = (p23 + p34) * 0.5f;
            Vector2 p1234 = (p123 + p234) * 0.5f;
            CubicBez(p1, p12, p123, p1234, level + 1, pathQuality, points);
            CubicBez(p1234, p234, p34, p4, level + 1, pathQuality, points);
        }
    }
}
