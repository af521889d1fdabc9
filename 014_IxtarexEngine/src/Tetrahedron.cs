/*
 * Holds the four corner points of a tetrahedron and exposes them read-only together with their
 * centroid, the plain average of the corners.
 */
using System.Runtime.CompilerServices;

namespace Ixtarex.Engine {
    public struct Tetrahedron
    {
        Vector3 p0;
        Vector3 p1;
        Vector3 p2;
        Vector3 p3;

        /// <summary>
        /// A 3×3 matrix stored as three column vectors.
        /// </summary>
        public struct Matrix3
        {
            public Vector3 Col0;
            public Vector3 Col1;
            public Vector3 Col2;
        }

        private Matrix3 barycentricsMatrix;

        [MethodImpl(MethodImplOptions.NoInlining)]
        private Tetrahedron(Vector3 p0, Vector3 p1, Vector3 p2, Vector3 p3) : this() {
            this.p0 = p0;
            this.p1 = p1;
            this.p2 = p2;
            this.p3 = p3;
        }

        /// <summary>
        /// Corners (0,0,0), (4,0,0), (0,4,0) and (0,0,4) give (1, 1, 1).
        /// </summary>
        public Vector3 Center { [MethodImpl(MethodImplOptions.NoInlining)] get { return (p0 + p1 + p2 + p3) * 0.25f; } }
        public Vector3 P0 { [MethodImpl(MethodImplOptions.NoInlining)] get { return p0; } }
        public Vector3 P1 { [MethodImpl(MethodImplOptions.NoInlining)] get { return p1; } }
        public Vector3 P2 { [MethodImpl(MethodImplOptions.NoInlining)] get { return p2; } }
        public Vector3 P3 { [MethodImpl(MethodImplOptions.NoInlining)] get { return p3; } }
    };
}
