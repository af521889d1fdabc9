/*
 * Builds a tetrahedral mesh inside a box that encloses the input points. Each triangle is kept
 * once in a face table, keyed by its three points in any order, and each face records the at most
 * two tetrahedra on its sides; this is how neighbouring cells find each other. Init splits the
 * box's eight corners into six linked tetrahedra. AppendBadNeighborsRecursively walks from a cell
 * across shared faces, using a sign-of-determinant orientation test against a position, to collect
 * connected cells. When constructed with points, the baker sizes the box from them, runs Init and
 * then passes the points to InsertPoints.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.CompilerServices;

namespace Ixtarex.Engine
{
    public partial class TetrahedralMeshBaker
    {
        private class Point
        {
            /// <summary>
            /// Shared by every Point of every baker and pre-incremented, so the first point created
            /// gets UID 1.
            /// </summary>
            public static int CurrentUID;

            private int uid;
            private bool outer;

            public Point(Vector3 position, bool outer = false)
            {
                Position = position;
                UID = ++CurrentUID;
                Outer = outer;
            }

            public Vector3 Position { get; set; }
            public int UID { get { return uid; } private set { uid = value; } }
            public bool Outer { private get { return outer; } set { outer = value; } }
        }

        /// <summary>
        /// A triangle of three points shared by up to two tetrahedra; its Equals and hash let it
        /// serve as its own key in the face table.
        /// </summary>
        private class Face
        {
            public Point P0 { get; private set; }
            public Point P1 { get; private set; }
            public Point P2 { get; private set; }

            // A face cannot be linked to more than 2 tetrahedra:
            // T0 is filled first, then T1, and a third link throws an error
            public Tetrahedron T0 { get; private set; }
            public Tetrahedron T1 { get; private set; }

            public Face(Point p0, Point p1, Point p2)
            {
                P0 = p0;
                P1 = p1;
                P2 = p2;
                T0 = null;
                T1 = null;
            }

            /// <summary>
            /// Two faces are one when they join the same three points, in any order.
            /// </summary>
            public override bool Equals(object obj)
            {
                var other = obj as Face;
                return other != null && Has(other.P0) && Has(other.P1) && Has(other.P2);
            }

            public override int GetHashCode()
            {
                // XOR does not depend on order, which matches Equals: points with UIDs 1, 2 and 4
                // hash to 7 whichever slot each one is in.
                return P0.UID ^ P1.UID ^ P2.UID;
            }

            private bool Has(Point p)
            {
                return P0 == p || P1 == p || P2 == p;
            }

            public void Link(Tetrahedron tH)
            {
                if (T0 == null) T0 = tH;
                else if(T1 == null) T1 = tH;
                else throw new Exception("This face is already linkd to two tetrahedrons");
            }

            public void Unlink(Tetrahedron tH)
            {
                // Frees whichever slot holds the cell. After T0 is freed, T1 keeps its cell and
                // the next Link fills T0 again.
                if (T0 == tH) T0 = null;
                else if (T1 == tH) T1 = null;
                else throw new Exception("This face is not linkd to that tetahedron");
            }
        }

        private class Tetrahedron
        {
            public Point[] Points { get; private set; }
            public Face[] Faces { get; private set; }
            public double Orient3D  { get; private set; }
            public Ixtarex.Engine.Tetrahedron.Matrix3 BarycentricsMatrix { get; private set; }
            public int DataIdx { set; private get; }

            public Tetrahedron(Point[] points, Face[] faces)
            {
                Points = points;
                Faces = faces;
            }

            /// <summary>
            /// Registers this cell on all four of its faces. A face already shared by two cells
            /// throws, so the cell holding it must be unlinked first.
            /// </summary>
            public void Link()
            {
                foreach(Face face in Faces)
                {
                    face.Link(this);
                }
            }

            public void Unlink()
            {
                foreach (Face face in Faces)
                {
                    face.Unlink(this);
                }
            }
        }

        /// <summary>
        /// Maps each face to its one canonical instance, so GetFace returns the same object for
        /// every cell touching that triangle.
        /// </summary>
        private Dictionary<Face, Face> faces;
        /// <summary>
        /// Tetrahedron does not override Equals, so the set compares cells by reference.
        /// </summary>
        private HashSet<Tetrahedron> tetrahedrons;
        private AxisBox3 enclosingBox;

        [MethodImpl(MethodImplOptions.NoInlining)]
        public TetrahedralMeshBaker(IEnumerable<Vector3> points = null)
        {
            faces = new Dictionary<Face, Face>();
            tetrahedrons = new HashSet<Tetrahedron>();

            if (points != null)
            {
                AxisBox3 box = AxisBox3.CreateFromPoints(points, null);

                double width = box.Width;
                double center = box.Center.x; // centered on x axis

                // The box's half-extent along x grows with the points' width, by a factor that
                // drops as width grows: width 0.5 gives d = 88, width 50 gives 1250, and width 200
                // gives 800.
                double d;
                if (width > 100)
                    d = 4 * width;
                else if (width > 1)
                    d = 25 * width;
                else
                    d = 176 * width;

                // x spans center ± d, and the other two axes span center ± (width + 10), all
                // measured from the x centre. With center 0 and width 50, x runs from -1250 to
                // 1250, and y and z run from -60 to 60.
                AxisBox3 boundingBox = new AxisBox3(
                    new Vector3((float)(center - d), (float)(center - width - 10), (float)(center - width - 10)),
                    new Vector3((float)(center + d), (float)(center + width + 10), (float)(center + width + 10)));

                // Init runs first, filling the face table and the cell set before the points are
                // passed on.
                Init(boundingBox);
                InsertPoints(points);
            }
        }

        /// <summary>
        /// The face of the three points: the one already made when a cell shares it, else a new
        /// one. The points are copied, so the caller may refill its array.
        /// </summary>
        private Face GetFace(Point[] points)
        {
            // A temporary face is built only to look up an equal one, and it is kept only if the
            // triangle is new.
            var face = new Face(points[0], points[1], points[2]);
            Face existing;
            if (faces.TryGetValue(face, out existing))
                return existing;
            faces.Add(face, face);
            return face;
        }

        /// <summary>
        /// The side of the plane through a, b and c on which d lies: 1, -1, or 0 when the four
        /// points are coplanar.
        /// </summary>
        private static int OrientTetrahedron(Vector3 a, Vector3 b, Vector3 c, Vector3 d)
        {
            // The rows are a, b and c taken relative to d. For example, a=(1,0,0), b=(0,1,0),
            // c=(0,0,1) with d at the origin gives det 1, so 1, while d=(1,1,1) gives det -2, so
            // -1.
            double ax = a.X - d.X, ay = a.Y - d.Y, az = a.Z - d.Z;
            double bx = b.X - d.X, by = b.Y - d.Y, bz = b.Z - d.Z;
            double cx = c.X - d.X, cy = c.Y - d.Y, cz = c.Z - d.Z;
            double det = ax * (by * cz - bz * cy) - ay * (bx * cz - bz * cx) + az * (bx * cy - by * cx);
            return Math.Sign(det);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private void RemoveTetrahedron(Tetrahedron tH)
        {
            // Unlinking first frees the cell's slot on each face, so a new cell can link to those
            // faces without hitting the two-cell limit.
            tH.Unlink();
            tetrahedrons.Remove(tH);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private void Init(AxisBox3 boundingBox)
        {
            enclosingBox = boundingBox;

            Point p0 = new Point(enclosingBox.Corner0, false);
            Point p1 = new Point(enclosingBox.Corner1, false);
            // need to switch p2 p3 and this.box is in right handed coordinates
            Point p2 = new Point(enclosingBox.Corner3, false);
            Point p3 = new Point(enclosingBox.Corner2, false);

            Point p4 = new Point(enclosingBox.Corner4, false);
            Point p5 = new Point(enclosingBox.Corner5, false);
            Point p6 = new Point(enclosingBox.Corner7, false);
            Point p7 = new Point(enclosingBox.Corner6, false);

            Face[] initialFace = new Face[12];

            Point[] facePoints = new Point[3];

            // bottom
            facePoints[0] = p0; facePoints[1] = p3; facePoints[2] = p1;
            // The twelve surface triangles enter the face table first, two per side. For example,
            // p0, p3, p1 here equals p0, p1, p3 below, so the first two cells get this same face
            // object.
            initialFace[0] = GetFace(facePoints);
            facePoints[0] = p1; facePoints[1] = p3; facePoints[2] = p2;
            initialFace[1] = GetFace(facePoints);

            // up
            facePoints[0] = p4; facePoints[1] = p5; facePoints[2] = p7;
            initialFace[2] = GetFace(facePoints);
            facePoints[0] = p5; facePoints[1] = p6; facePoints[2] = p7;
            initialFace[3] = GetFace(facePoints);

            // left
            facePoints[0] = p0; facePoints[1] = p1; facePoints[2] = p4;
            initialFace[4] = GetFace(facePoints);
            facePoints[0] = p1; facePoints[1] = p5; facePoints[2] = p4;
            initialFace[5] = GetFace(facePoints);

            // right
            facePoints[0] = p2; facePoints[1] = p3; facePoints[2] = p6;
            initialFace[6] = GetFace(facePoints);
            facePoints[0] = p3; facePoints[1] = p7; facePoints[2] = p6;
            initialFace[7] = GetFace(facePoints);

            // back
            facePoints[0] = p0; facePoints[1] = p4; facePoints[2] = p3;
            initialFace[8] = GetFace(facePoints);
            facePoints[0] = p4; facePoints[1] = p7; facePoints[2] = p3;
            initialFace[9] = GetFace(facePoints);

            // top
            facePoints[0] = p1; facePoints[1] = p2; facePoints[2] = p5;
            initialFace[10] = GetFace(facePoints);
            facePoints[0] = p2; facePoints[1] = p6; facePoints[2] = p5;
            initialFace[11] = GetFace(facePoints);

            // Six cells over the eight corners. Faces shared by two cells, such as p0-p1-p3 (first
            // and second), p0-p3-p6 (first and fourth) or p0-p2-p4 (fifth and sixth), resolve to
            // one Face through GetFace and are linked from both sides.
            Tetrahedron initialTetrahedron = new Tetrahedron(
                new Point[4] { p0, p1, p3, p6},
                new Face[4] 
                { 
                    GetFace(new Point[] { p0, p1, p3 }), 
                    GetFace(new Point[] { p0, p1, p6 }), 
                    GetFace(new Point[] { p0, p3, p6}),
                    GetFace(new Point[] { p1, p3, p6})
                });

            Tetrahedron tetra1 = new Tetrahedron(
                new Point[4] { p0, p1, p3, p5 },
                new Face[4]
                {
                    GetFace(new Point[] { p0, p1, p3 }),
                    GetFace(new Point[] { p0, p1, p5 }),
                    GetFace(new Point[] { p0, p3, p5}),
                    GetFace(new Point[] { p1, p3, p5})
                });

            Tetrahedron tetra2 = new Tetrahedron(
                 new Point[4] { p0, p1, p4, p5 },
                 new Face[4]
                 {
                    GetFace(new Point[] { p0, p1, p4 }),
                    GetFace(new Point[] { p0, p1, p5 }),
                    GetFace(new Point[] { p0, p4, p5}),
                    GetFace(new Point[] { p1, p4, p5})
                 });

            Tetrahedron tetra3 = new Tetrahedron(
                 new Point[4] { p0, p2, p3, p6 },
                 new Face[4]
                 {
                    GetFace(new Point[] { p0, p2, p3 }),
                    GetFace(new Point[] { p0, p2, p6 }),
                    GetFace(new Point[] { p0, p3, p6}),
                    GetFace(new Point[] { p2, p3, p6})
                 });

            Tetrahedron tetra4 = new Tetrahedron(
                 new Point[4] { p0, p2, p4, p6 },
                 new Face[4]
                 {
                    GetFace(new Point[] { p0, p2, p4 }),
                    GetFace(new Point[] { p0, p2, p6 }),
                    GetFace(new Point[] { p0, p4, p6}),
                    GetFace(new Point[] { p2, p4, p6})
                 });

            Tetrahedron tetra5 = new Tetrahedron(
                 new Point[4] { p0, p2, p4, p7 },
                 new Face[4]
                 {
                    GetFace(new Point[] { p0, p2, p4 }),
                    GetFace(new Point[] { p0, p2, p7 }),
                    GetFace(new Point[] { p0, p4, p7}),
                    GetFace(new Point[] { p2, p4, p7})
                 });

            // No face is named by more than two of the six cells, so these Link calls stay within
            // the two-cell limit.
            initialTetrahedron.Link(); tetrahedrons.Add(initialTetrahedron);
            tetra1.Link(); tetrahedrons.Add(tetra1);
            tetra2.Link(); tetrahedrons.Add(tetra2);
            tetra3.Link(); tetrahedrons.Add(tetra3);
            tetra4.Link(); tetrahedrons.Add(tetra4);
            tetra5.Link(); tetrahedrons.Add(tetra5);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private void AppendBadNeighborsRecursively(Tetrahedron tH, Vector3 position, List<Tetrahedron> badNeighbors)
        {
            // Neighbours accepted from this cell are gathered before any recursion, so all of this
            // cell's faces are examined first.
            List<Tetrahedron> candidate = new List<Tetrahedron>();

            foreach (Face face in tH.Faces)
            {
                Tetrahedron candidateTH = null;

                // The neighbour across a face is whichever slot holds a cell other than this one.
                // A face with no other cell yields none.
                if (face.T0 != tH && face.T0 != null)
                {
                    candidateTH = face.T0;
                }
                else if(face.T1 != tH && face.T1 != null)
                {
                    candidateTH = face.T1;
                }

                if(candidateTH != null)
                {
                    // Tests the position against the plane through the neighbour's first face. The
                    // neighbour is kept when that side is nonzero and has the same sign as its
                    // Orient3D, so a coplanar position never qualifies.
                    Face fH = candidateTH.Faces[0];
                    fH.P0.Position.Get( out Vector3 p0Pos);
                    fH.P1.Position.Get(out Vector3 p1Pos);
                    fH.P2.Position.Get(out Vector3 p2Pos);
                    int orient = OrientTetrahedron(p0Pos, p1Pos, p2Pos, position);
                    if (orient != 0 && orient * candidateTH.Orient3D > 0)
                    {
                        candidate.Add(candidateTH);
                    }
                }     
            }

            foreach (Tetrahedron candidateTH in candidate)
            {
                // Cells already collected are skipped, which also stops the walk from bouncing
                // back across the face it came through; List.Contains scans the list linearly.
                if (badNeighbors.Contains(candidateTH))
                {
                    continue;
                }
                badNeighbors.Add(candidateTH);
                // Depth-first: each newly accepted cell's neighbours are examined before this
                // cell's next candidate.
                AppendBadNeighborsRecursively(candidateTH, position, badNeighbors);
            }
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public void InsertPoints(IEnumerable<Vector3> points)
        {
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public void RemovePoints(IEnumerable<Vector3> points)
        {
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public void Clear()
        {
        }
    }
}
