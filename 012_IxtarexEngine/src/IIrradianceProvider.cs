namespace Ixtarex.Engine
{
	/// <summary>
	/// A component that provides irradiance to the renderer: an irradiance probe, or a cloud of
	/// light probes.
	/// </summary>
	public interface IIrradianceProvider
	{
	}
}
