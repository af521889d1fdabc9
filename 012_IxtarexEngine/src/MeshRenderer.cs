namespace Ixtarex.Engine
{
	/// <summary>
	/// The material of a mesh object, and whether the mesh casts and receives shadows.
	/// </summary>
	public class MeshRenderer : MaterialComponent
	{
		public bool CastShadows { get; set; }

		public bool ReceiveShadows { get; set; }
	}
}
