namespace Ixtarex.Engine
{
	/// <summary>
	/// The material of a mesh object, and whether the mesh casts and receives shadows.
	/// </summary>
	public class MeshRenderer : MaterialComponent
	{
		public bool CastShadows { get; set; }

		public bool ReceiveShadows { get; set; }

		/// <summary>
		/// The mesh of the renderer's object, and its materials.
		/// </summary>
		public MeshComponent Mesh { get { return GameObject?.GetComponent<MeshComponent>(); } }

		public System.Collections.Generic.IEnumerable<Material> Materials { get { return Mesh?.Materials; } }
	}
}
