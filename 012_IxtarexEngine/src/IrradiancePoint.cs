namespace Ixtarex.Engine.Irradiance
{
	/// <summary>
	/// The irradiance at one point, as an irradiance probe or a light probe holds it.
	/// </summary>
	public class IrradiancePoint
	{
	}
}
