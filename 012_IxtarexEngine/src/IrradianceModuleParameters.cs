namespace Ixtarex.Engine.Irradiance
{
	/// <summary>
	/// The bake settings of an irradiance module, as IrradianceManagerComponent snapshots them.
	/// </summary>
	public class IrradianceModuleParameters
	{
		public IrradianceVoxelizerInput VoxelizerInput { get; set; }
		public float VoxelizerCellSize { get; set; }
		public IrradianceBaker Baker { get; set; }
		/// <summary>Null when no probe position object is set.</summary>
		public MeshComponent GlobalProbeMesh { get; set; }
		public string GlobalProbePanoramaPath { get; set; }
	}
}
