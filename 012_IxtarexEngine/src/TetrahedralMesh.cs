/*
 * Holds a tetrahedral mesh as a vertex list plus a list of cells, each cell naming four vertices
 * by index through P0 to P3 and also carrying N0 to N3. A cell is built from a data record or read
 * from a binary stream, and either way the base constructor ends by calling the subclass's Init.
 * Tetrahedron keeps only the indices. OuterCell derives from its vertices a unit normal and a 3×4
 * matrix whose columns are two edges, that normal and the first vertex.
 */
using Ixtarex.Util;
using System;
using System.Collections.Generic;
using System.IO;


namespace Ixtarex.Engine
{
    public partial class TetrahedralMesh
    {
        #region cells
        public abstract class Cell
        {
            public int P0;
            public int P1;
            public int P2;
            public int P3;
            public readonly int N0;
            public readonly int N1;
            public readonly int N2;
            public readonly int N3;

            public Cell(TetrahedralMeshData.CellData data, TetrahedralMesh mesh)
            {
                this.P0 = data.P0;
                this.P1 = data.P1;
                this.P2 = data.P2;
                this.P3 = data.P3;
                this.N0 = data.N0;
                this.N1 = data.N1;
                this.N2 = data.N2;
                this.N3 = data.N3;

                // Init is virtual and runs inside the base constructor, before any derived
                // constructor body, so an override may rely only on the fields set above, and
                // every index it reads must exist in the mesh's vertex list.
                Init(mesh);
            }



            public Cell(BinaryReader reader, TetrahedralMesh mesh)
            {
                // Reads eight 32-bit little-endian integers, 32 bytes per cell, in the order P0 to
                // P3 then N0 to N3; a stream that ends early throws EndOfStreamException.
                P0 = reader.ReadInt32();
                P1 = reader.ReadInt32();
                P2 = reader.ReadInt32();
                P3 = reader.ReadInt32();
                N0 = reader.ReadInt32();
                N1 = reader.ReadInt32();
                N2 = reader.ReadInt32();
                N3 = reader.ReadInt32();

                Init(mesh);
            }



            protected abstract void Init(TetrahedralMesh mesh);
        }



        public class OuterCell : Cell
        {
            public Vector3 Normal { get; private set; }
            public Matrix3x4 Matrix { get; private set; }



            public OuterCell(TetrahedralMeshData.CellData data, TetrahedralMesh mesh)
                : base(data, mesh)
            {
            }



            public OuterCell(BinaryReader reader, TetrahedralMesh mesh)
                : base(reader, mesh)
            {
            }



            void ComputeNormal(TetrahedralMesh mesh)
            {
                // Normal

                var V0 = mesh.GetVertice(P0);
                var V1 = mesh.GetVertice(P1);
                var V2 = mesh.GetVertice(P2);
                var V3 = mesh.GetVertice(P3);

                // The sign of this scalar, built from all four vertices' coordinates, chooses the
                // order of the cross product: the two branches give opposite normals of the face
                // through P0, P1 and P2.
                var a = (V0.X * (V1.Y * (V2.Z - V3.Z) + V2.Y * (V3.Z - V1.Z) + V3.Y * (V1.Z - V2.Z)))
                       + (V1.X * (V2.Y * (V0.Z - V3.Z) + V3.Y * (V0.Z - V2.Z) + V0.Y * (V3.Z - V2.Z)))
                       + (V2.X * (V3.Y * (V0.Z - V1.Z) + V0.Y * (V1.Z - V3.Z) + V1.Y * (V3.Z - V0.Z)))
                       + (V3.X * (V0.Y * (V2.Z - V1.Z) + V1.Y * (V0.Z - V2.Z) + V2.Y * (V1.Z - V0.Z)));

                if (a < 0.0f)
                {
                    Normal = Vector3.Normalize(Vector3.Cross(V1 - V0, V2 - V0));
                    return;
                }

                Normal = Vector3.Normalize(Vector3.Cross(V2 - V0, V1 - V0));
            }



            void ComputeMatrix(TetrahedralMesh mesh)
            {
                //Matrix

                var V0 = mesh.GetVertice(P0);
                var V1 = mesh.GetVertice(P1);
                var V2 = mesh.GetVertice(P2);

                var RV2 = Normal;
                Vector3 RV3;
                Vector3 RV1;

                // The determinant of the matrix whose rows are V0, V1 and V2 as given.
                var a = ((V0.X * (V1.Y * V2.Z - V2.Y * V1.Z)) + (V2.X * (V0.Y * V1.Z - V1.Y * V0.Z)) + (V1.X * (V2.Y * V0.Z - V0.Y * V2.Z)));

                // The sign decides which edge goes in the first column and which in the third; RV2
                // is always the normal.
                if (a < 0.0f)
                {
                    RV1 = V2 - V0;
                    RV3 = V1 - V0;
                }
                else
                {
                    RV3 = V2 - V0;
                    RV1 = V1 - V0;
                }

                var matrix = new Matrix3x4();
                // Each ComponentN is one row holding the X, Y or Z parts, so read by columns the
                // matrix is RV1, the normal, RV3 and the translation V0.
                matrix.Component1 = new Vector4(RV1.X, RV2.X, RV3.X, V0.X);
                matrix.Component2 = new Vector4(RV1.Y, RV2.Y, RV3.Y, V0.Y);
                matrix.Component3 = new Vector4(RV1.Z, RV2.Z, RV3.Z, V0.Z);
                Matrix = matrix;
            }



            protected override void Init(TetrahedralMesh mesh)
            {
                // Order matters, because ComputeMatrix reads Normal as its second column.
                ComputeNormal(mesh);

                ComputeMatrix(mesh);
            }



            public struct Matrix3x4
            {
                public Vector4 Component1;
                public Vector4 Component2;
                public Vector4 Component3;
            }
        }



        public class Tetrahedron : Cell
        {
            public Tetrahedron(TetrahedralMeshData.CellData data, TetrahedralMesh mesh)
                : base(data, mesh)
            {
            }



            public Tetrahedron(BinaryReader reader, TetrahedralMesh mesh)
                : base(reader, mesh)
            {
            }



            /// <summary>
            /// A tetrahedron needs nothing derived from its vertices.
            /// </summary>
            protected override void Init(TetrahedralMesh mesh)
            {
            }
        }
        #endregion



        List<Cell> cells = new List<Cell>();

        private int innerTetrahedronCount;

        public int InnerTetrahedronCount { get; private set; } = 0;

        /// <summary>
        /// A read-only view of the same list, not a copy.
        /// </summary>
        public IReadOnlyList<Cell> Cells { get { return cells; } }

        List<Vector3> vertices = new List<Vector3>();

        /// <summary>
        /// The position of the vertex that a cell's P0 to P3 index.
        /// </summary>
        public Vector3 GetVertice(int index)
        {
            // An index outside the vertex list throws ArgumentOutOfRangeException.
            return vertices[index];
        }

        /// <summary>
        /// The box around all the vertices; empty when there are none.
        /// </summary>
        public AxisBox3 ComputeBoundBox()
        {
            return AxisBox3.CreateFromPoints(vertices);
        }


        /// <summary>
        /// The only constructor is private, so meshes are created only by code inside
        /// TetrahedralMesh.
        /// </summary>
        private TetrahedralMesh() { }

    }
}
