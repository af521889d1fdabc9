/*
 * Selects the voxelizer's input geometry: none, the navigation mesh, or a custom mesh.
 */
namespace Ixtarex.Engine
{
	public enum IrradianceVoxelizerInput
	{
		None,
		NavMesh,
		CustomMesh,
	}
}
