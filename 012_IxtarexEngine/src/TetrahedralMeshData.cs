namespace Ixtarex.Engine
{
	/// <summary>
	/// The data a tetrahedral mesh is built from.
	/// </summary>
	public class TetrahedralMeshData
	{
		/// <summary>
		/// One cell: the indices of its four vertices (P0 to P3) and of its four neighbours (N0
		/// to N3), in the order that TetrahedralMesh.Cell reads them.
		/// </summary>
		public struct CellData
		{
			public int P0;
			public int P1;
			public int P2;
			public int P3;
			public int N0;
			public int N1;
			public int N2;
			public int N3;
		}
	}
}
