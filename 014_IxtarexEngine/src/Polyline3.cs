/*
 * Builds a 3D polyline by appending vertices and keeps its total length current as it grows.
 * AddVertex measures the distance from the last stored vertex to the new one, records it as a
 * segment length and adds it to the running total, so reading Length costs nothing. The first
 * vertex adds no segment.
 */
using System.Runtime.CompilerServices;
using System.Collections.Generic;

namespace Ixtarex.Engine {
    public class Polyline3 {
        private List<Vector3> _points;			// Points in the polyline
        /// <summary>
        /// One entry per segment: once any vertex exists this list holds one entry fewer than
        /// _points, and entry i is the distance from vertex i to vertex i + 1.
        /// </summary>
        private List<float> _segLengths;		// Lengths of segments in the polyline
        private float _totalLength;				// Total length of polyline

        [MethodImpl(MethodImplOptions.NoInlining)]
        public Polyline3() {
            _points = new List<Vector3>();
            _segLengths = new List<float>();
            _totalLength = 0.0f;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public Polyline3(int reserve) {
            _points = new List<Vector3>(reserve);
            _segLengths = new List<float>(reserve);
            _totalLength = 0.0f;
        }

        public Vector3 this[int i]
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get { return _points[i]; }
        }

        public int NumVertices
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get { return _points.Count; }
        }

        public float Length
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get { return _totalLength; }
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public void AddVertex(Vector3 v) {
            if (_points.Count > 0) {
                // Adding (0,0,0), then (3,4,0), then (3,4,12) records segments 5 and 12 and leaves
                // Length at 17.
                float segLength = (v - _points[_points.Count - 1]).Length;
                _segLengths.Add(segLength);
                _totalLength += segLength;
            }
            _points.Add(v);
        }
    }
}
