using System.Collections.Generic;

namespace Ixtarex.Engine
{
    /**
	<summary>A point cloud field.</summary>

	<remarks>This can be used to populate a terrain.</remarks>
	*/
    public class PointCloudField : IPointCloudField
    {
        /// <summary>
        /// The mesh stays null and the box empty until Init runs.
        /// </summary>
        TetrahedralMesh tetrahedralMesh = null;
        AxisBox3 boundingBox = AxisBox3.Empty;

        /// <summary>
        /// Leaves the field empty, so Cells returns null and BoundingBox an empty box.
        /// </summary>
        private PointCloudField()
        {
        }

        /**
		<summary>Create a PointCloudField by passing in a tetrahedral mesh defining the boundaries and populated regions.</summary>

		<param name="mesh">A TetrahedralMesh defining the boundaries of the field</param>
		*/
        public PointCloudField(TetrahedralMesh mesh)
        {
            Init(mesh);
        }

        /**
		<summary>Initialize this point cloud field by passing in a tetrahedral mesh defining the boundaries and populated regions of the field</summary>

		<param name="mesh">A TetrahedralMesh defining the boundaries of the field</param>
		*/
        public void Init(TetrahedralMesh mesh)
        {
            // mesh must not be null, because ComputeBoundBox is called on it right away.
            tetrahedralMesh = mesh;
            // Computed once per Init. Later edits to the mesh do not update the box until Init
            // runs again.
            boundingBox = tetrahedralMesh.ComputeBoundBox();
        }

        #region Properties
        /**
		<summary>the tetrahedral cells defining the populated regions.</summary>
		*/
        IReadOnlyList<TetrahedralMesh.Cell> cells
        {
            get
            {
                // Returns null before Init, so callers must check for it.
                return tetrahedralMesh != null ? tetrahedralMesh.Cells : null;
            }
        }


        public IReadOnlyList<TetrahedralMesh.Cell> Cells { get { return cells; } }

        /**
		<summary>the AxisBox3 boundary of the PointCloudField object.</summary>
		*/
        public AxisBox3 BoundingBox { get { return boundingBox; } }


        #endregion
    }
}
